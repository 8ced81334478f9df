/*
 * Turns string callbacks from the Java plugin into typed static events that game scripts subscribe
 * to. Unity delivers a native message to a component by method name with one string argument, so
 * each method here takes a string and must keep its name. For the yes-or-no callbacks, exactly "1"
 * raises the event with true, and any other value, null included, raises it with false. An event
 * with no subscribers is skipped, so a callback that arrives before anyone listens is lost.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class W3iHandler_Android : MonoBehaviour
{
	public static event Action<bool> e_showDialog;
	public static event Action<bool> e_didFeaturedOfferLoad;
	public static event Action<bool> e_balanceExists;
	public static event Action<List<Balance_Android>> e_didTransferBalance;
	public static event Action<bool> e_didPerformAction;

	//Dialog invalidation
	public void showDialog( string dialog )
	{
		if( dialog == "1" )
		{
			if( e_showDialog != null )
			{
				e_showDialog(true);
			}
		}
		else
		{
			if( e_showDialog != null )
			{
				e_showDialog( false );
			}
		}
	}
	
	//featured Offer
	public void featuredOfferLoaded( string load )
	{
		if( load == "1" )
		{
			if( e_didFeaturedOfferLoad != null )
			{
				e_didFeaturedOfferLoad( true );
			}
		}
		else
		{
			if( e_didFeaturedOfferLoad != null )
			{
				e_didFeaturedOfferLoad( false );
			}
		}
	}
	
	//balanceLoaded
	public void balanceReturned( string load )
	{
		if( load == "1" )
		{
			if( e_balanceExists != null )
			{
				e_balanceExists(true);
			}
		}
		else
		{
			if( e_balanceExists != null )
			{
				e_balanceExists(false);
			}
		}
	}
	
	//Balance Transferred
	public void balanceTransfered( string json )
	{
		Debug.Log("We have hit the balanceTransfered()");
		//If we got something back!
		if( json != null )
		{	
			//Has a size greater then 0
			if( json.Length > 0 )
			{
				Debug.Log("Found a Balance");
				Debug.Log (json);
				
				if( e_didTransferBalance != null )
				{
					//Convert it into the list
					e_didTransferBalance( Balance_Android.convertJson(json) );
				}
			}
			else
			{
				if( e_didTransferBalance != null )
				{
					//Returns an empty list
					e_didTransferBalance( new List<Balance_Android>() );
				}
 			}
		}
	}
	
	//Did Have Action
	//Clicked through on a user rating/upgraded with video
	public void didPerformAction( string click )
	{
		if( click == "1" )
		{
			if( e_didPerformAction != null )
			{
				e_didPerformAction( true );
			}
		}
		else
		{
			if( e_didPerformAction != null )
			{
				e_didPerformAction( false );
			}
		}
	}
	
	//Used for communication between the JAR and the UNITY
	public void inform( string information)
	{
		Debug.Log("inform() has been hit");
		Debug.Log(information);
	}
}
