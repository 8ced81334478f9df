/*
 * Holds one currency balance as four strings and turns the offer wall's results into lists of
 * them. A balance is built empty, from explicit values, or by reading a Java balance object's
 * getters, which is how the direct transfer path fills its list. convertJson serves the listener
 * path: it parses a JSON array into objects and logs each one. The fields stay public so the JSON
 * reader can fill them, and the get and set methods only read and write them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;

public class Balance_Android : MonoBehaviour
{
	//Used to store the balance amounts, names, etc (Based off of what is sent from the server)
	public string amount;
	public string displayName;
	public string currencyId;
	public string id;
	
	public Balance_Android()
	{
		amount = string.Empty;
		displayName = string.Empty;
		currencyId = string.Empty;
		id = string.Empty;
	}
	
	public Balance_Android( string amt, string dis, string cur, string i )
	{
		amount = amt;
		displayName =  dis;
		currencyId = cur;
		id = i;
	}
	
	/// <summary>
	/// Each value comes from a synchronous call into the Java object, so that object must expose
	/// these four string-returning getters; the core class's direct transfer builds one balance
	/// this way per returned Java object.
	/// </summary>
	public Balance_Android( AndroidJavaObject bal )
	{
		amount = bal.Call<string>("getAmount");
		displayName = bal.Call <string>("getDisplayName");
		currencyId = bal.Call <string>("getExternalCurrencyId");
		id = bal.Call <string>("getId");
	}

	//Converts the JSONString to a list of balance objects to be easily read from within Unity.	
	public static List<Balance_Android> convertJson( string json )
	{
		Debug.Log("ConvertJson:"+json);
		
		//An array of Balance Objects
		//Deserialize - JSON to Object (Parsing)
		Balance_Android[] temp = JsonReader.Deserialize<Balance_Android[]>(json);
		
		//List of every balance sent in the array
		List<Balance_Android> resulting = new List<Balance_Android>();
		
		foreach(Balance_Android each in temp)
			resulting.Add(each);
		
		foreach(var current in resulting)
		{
			Debug.Log("Amount:" + current.getAmount());
			Debug.Log("Display Name:" + current.getDisplayName());
			Debug.Log("Currency ID:" + current.getCurrencyId());
			Debug.Log("ID:" + current.getId());
		}
		return resulting;
	}
	//Getters and setters for reading and editing the balance values
	public string getAmount()
	{
		return amount;
	}
	
	public void setAmount( string a )
	{
		amount = a;
	}
	
	public string getDisplayName()
	{
		return displayName;
	}
	
	public void setDisplayName( string d)
	{
		displayName = d;
	}

	public string getCurrencyId()
	{
		return currencyId;
	}
	
	public void setCurrencyId( string c )
	{
		currencyId = c;
	}
	
	public string getId()
	{
		return id;
	}
	
	public void setId( string i )
	{
		id = i;
	}
	
	public void clear()
	{
		amount = string.Empty;
		displayName = string.Empty;
		currencyId = string.Empty;
		id = string.Empty;
	}

	public override String ToString()
	{
		return "id:" + id + " displayName:" + displayName + " externalCurrencyId:" + currencyId + " amount:" + amount;
	}
}
