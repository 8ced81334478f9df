/*
 * Sends at most one AbsoluteRetention metrics event per day, where the day is counted in whole
 * days since a stored install date. All state lives in persistent storage under three keys. The
 * install date and install version are each written the first time they are read, and the last
 * reported day number is written after each event. TryMeasure compares today's day number with
 * LastReportedDay, so later calls on the same day return false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using EVDAFEN;

public static class AbsoluteRetention
{
    private const string storage_installdate = "ar.install_date";
    private const string storage_installversion = "ar.install_version";
    private const string storage_lastreportedday = "ar.last_reported_day";
    private const string installdate_format = "yyyy-MM-dd";

    public static bool TryMeasure()
    {
        // decide if we need to measure AR. Condition: first time calling this, or today is a different day (resolution is days)
        bool anchor = false;
        int currentday = 0;
        // they called this first time
        if (!EVDAFEN.uFuga.Storage.persistent.Has(storage_installdate))
        {
            anchor = true;
        }
        else
        {
            // Different day since we called this and we didn't send data today yet
            currentday = GetDaysFromInstallDate(DateTime.Now);
            // Day numbers start at 0 on the install day, and LastReportedDay also defaults to 0.
            // That means only the missing-key branch above reports day 0: on day 0 this is 0 > 0,
            // false, and on day 1 it is 1 > 0, true.
            anchor = currentday > LastReportedDay;
        }

        // anchor is returned even when the manager cannot take parameters; in that case nothing is
        // logged and LastReportedDay is not updated.
        if (anchor && EVDAFEN.MetricsManager.Instance.SupportsEventParameters)
        {
            var param = new Dictionary<string, string>();
            // On the first call, this read of InstallDate is what writes the install date, so the
            // Has check above stays false until this line has run.
            param.Add("install_date", InstallDate.ToShortDateString());
            param.Add("install_version", InstallVersion);
            param.Add("day", currentday.ToString());
            EVDAFEN.MetricsManager.Instance.LogEvent("AbsoluteRetention", param);

            // remember that we sent the msg today
            LastReportedDay = currentday;

            Debug.Log("Logging Absolute Retention: " + "install_date: " + InstallDate.ToShortDateString() + ", install_version: " + InstallVersion + ", day: " + currentday);
        }
        
        return anchor;
    }

    static int GetDaysFromInstallDate(DateTime date)
    {
        // Each side is truncated to whole days since the Unix epoch before subtracting, which
        // drops the time of day: 19000.7 days now minus an install at 18998.0 gives 19000 - 18998
        // = 2.
        return (int)(date - DateTimeExtensions.UnixEpoch).TotalDays - (int)(InstallDate - DateTimeExtensions.UnixEpoch).TotalDays;
    }

    static DateTime InstallDate
    {
        get
        {
            if (!EVDAFEN.uFuga.Storage.persistent.Has(storage_installdate))
            {
                EVDAFEN.uFuga.Storage.persistent.Set(storage_installdate, DateTime.Now.ToString(installdate_format, CultureInfo.InvariantCulture), true);
                EVDAFEN.uFuga.Storage.persistent.Save();
            }
            string stored = EVDAFEN.uFuga.Storage.persistent.GetString(storage_installdate);
            // The value is first parsed exactly in the invariant format; the DateTime.Parse
            // fallback uses the current culture and throws FormatException if neither form
            // matches.
            DateTime installDate;
            // dates stored before the fixed format are in the device's short date format
            if (!DateTime.TryParseExact(stored, installdate_format, CultureInfo.InvariantCulture, DateTimeStyles.None, out installDate))
                installDate = DateTime.Parse(stored);
            return installDate;
        }
    }

    static string InstallVersion
    {
        get
        {
            if (!EVDAFEN.uFuga.Storage.persistent.Has(storage_installversion))
            {
                // The version kept is the build running at the first read; later builds leave it
                // unchanged.
                EVDAFEN.uFuga.Storage.persistent.Set(storage_installversion, EVDAFEN.BuildVersion.Version.ToString(false), true);
                EVDAFEN.uFuga.Storage.persistent.Save();
            }
            return EVDAFEN.uFuga.Storage.persistent.GetString(storage_installversion);
        }
    }
    
     static int LastReportedDay
    {
        get
        {
            if (!EVDAFEN.uFuga.Storage.persistent.Has(storage_lastreportedday))
            {
                return 0;
            }
            return EVDAFEN.uFuga.Storage.persistent.GetInt(storage_lastreportedday);
        }
        set
        {
            EVDAFEN.uFuga.Storage.persistent.Set(storage_lastreportedday, value, true);
            EVDAFEN.uFuga.Storage.persistent.Save();
        }
    }
}
