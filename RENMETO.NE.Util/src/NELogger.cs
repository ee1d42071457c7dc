/*
 * Writes messages to the Windows event log through twelve public overloads that differ in entry
 * type (information, error, warning) and in whether the source name and event ID are given or
 * taken from defaults. The public static fields name event IDs for callers to pass; their trailing
 * notes give a type per ID, but the type actually written comes only from which Log method is
 * called. Every overload funnels into LogMsg, which discards any failure so that logging never
 * throws to the caller.
 */
using System;
using System.Diagnostics;

namespace RENMETO.NE.Util
{
	public class NELogger
	{
		/// <summary>
		/// Default source, used by the overloads that take no sSource.
		/// </summary>
		private static string m_sSource = "NEClient";
		private static string m_sLog    = "Network Edition";

		/// <summary>
		/// IDs are plain ints passed straight to EventLog.WriteEntry; nothing checks them against
		/// the entry type chosen by the caller.
		/// </summary>
		public static int NELOG_C_RA1  = 1;   //EVENTLOG_ERROR_TYPE       //Client
		public static int NELOG_C_RA2  = 2;   //EVENTLOG_WARNING_TYPE     //Client
		public static int NELOG_C_RA3  = 3;   //EVENTLOG_INFORMATION_TYPE //Client
		public static int NELOG_C_RA4  = 4;   //EVENTLOG_ERROR_TYPE       //Client
		public static int NELOG_C_RA5  = 5;   //EVENTLOG_ERROR_TYPE       //Client
		public static int NELOG_C_RA6  = 6;   //EVENTLOG_INFORMATION_TYPE //Client
		public static int NELOG_C_RO1  = 16;   //EVENTLOG_INFORMATION_TYPE  //Client
		public static int NELOG_C_RO2  = 17;   //EVENTLOG_ERROR_TYPE        //Client
		public static int NELOG_C_RO3  = 18;   //EVENTLOG_ERROR_TYPE        //Client
		public static int NELOG_C_RO4  = 19;   //EVENTLOG_ERROR_TYPE        //Client
		public static int NELOG_C_RO5  = 20;   //EVENTLOG_ERROR_TYPE        //Client
		public static int NELOG_C_RO6  = 21;   //EVENTLOG_ERROR_TYPE	   //Client
		public static int NELOG_C_NE1  = 31;   //EVENTLOG_INFORMATION_TYPE  //Client
		public static int NELOG_C_NE2  = 32;   //EVENTLOG_ERROR_TYPE        //Client
		public static int NELOG_C_NE3  = 33;   //EVENTLOG_ERROR_TYPE        //Client
		public static int NELOG_S_B01  = 50;     //not used
		public static int NELOG_S_RA1  = 70;   //EVENTLOG_INFORMATION_TYPE  //RemoteAgent
		public static int NELOG_S_RA2  = 71;   //EVENTLOG_ERROR_TYPE        //RemoteAgent
		public static int NELOG_S_RA3  = 72;   //EVENTLOG_WARNING_TYPE      //RemoteAgent
		public static int NELOG_EX     = 100;  //EVENTLOG_INFORMATION_TYPE  //Exception
		public static int NELOG_EX_IO  = 101;  //EVENTLOG_ERROR_TYPE        //Exception IO
		public static int NELOG_EX_SA  = 102;  //EVENTLOG_ERROR_TYPE        //Exception SecurityAccess
		public static int NELOG_EX_ENF = 103;  //EVENTLOG_ERROR_TYPE        //Exception FileNotFound etc.
		public static int NELOG_EX_CE  = 104;  //EVENTLOG_ERROR_TYPE        //Exception Cancel
		public static int NELOG_EX_FE  = 105;  //EVENTLOG_ERROR_TYPE        //Exception FileException non-specific
		public static int NELOG_EX_WE  = 106;  //EVENTLOG_ERROR_TYPE        //Exception Web
		public static int NELOG_EX_COF = 107;  //EVENTLOG_ERROR_TYPE        //CopyOrFTPException
		public static int NELOG_CS_RA4 = 173; //CheckSum Error
		public static int NELOG_CS_RA5 = 174; //CheckSum Success
		public static int NELOG_CS_RA6 = 175; //CheckSum Open Error
		public static int NELOG_CS_RA7 = 176; //CheckSum File Size Error

		/// <summary>
		/// Default event ID for the overloads without an eventID; static initializers run in
		/// textual order, so it takes NELOG_EX's value, 100, once at type initialization, and later
		/// changes to NELOG_EX do not reach it.
		/// </summary>
		private static int m_iEventID   = NELOG_EX;

		public static void LogI(string sEvent, string sSource, int eventID)
		{
			// Overloads that take both source and ID pass them through unchanged.
			LogMsg(sEvent, EventLogEntryType.Information, sSource, eventID);
		}
		public static void LogE(string sEvent, string sSource, int eventID)
		{
			LogMsg(sEvent, EventLogEntryType.Error, sSource, eventID);
		}
		public static void LogW(string sEvent, string sSource, int eventID)
		{
			LogMsg(sEvent, EventLogEntryType.Warning, sSource, eventID);
		}
		//
		public static void LogI(string sEvent, int eventID)
		{
			// From here on, missing arguments are filled from m_sSource and m_iEventID.
			LogMsg(sEvent, EventLogEntryType.Information, m_sSource, eventID);
		}
		public static void LogE(string sEvent, int eventID)
		{
			LogMsg(sEvent, EventLogEntryType.Error, m_sSource, eventID);
		}
		public static void LogW(string sEvent, int eventID)
		{
			LogMsg(sEvent, EventLogEntryType.Warning, m_sSource, eventID);
		}
		//
		public static void LogI(string sEvent, string sSource)
		{
			LogMsg(sEvent, EventLogEntryType.Information, sSource, m_iEventID);
		}
		public static void LogE(string sEvent, string sSource)
		{
			LogMsg(sEvent, EventLogEntryType.Error, sSource, m_iEventID);
		}
		public static void LogW(string sEvent, string sSource)
		{
			LogMsg(sEvent, EventLogEntryType.Warning, sSource, m_iEventID);
		}
		//
		public static void LogI(string sEvent)
		{
			LogMsg(sEvent, EventLogEntryType.Information, m_sSource, m_iEventID);
		}
		public static void LogE(string sEvent)
		{
			LogMsg(sEvent, EventLogEntryType.Error, m_sSource, m_iEventID);
		}
		public static void LogW(string sEvent)
		{
			LogMsg(sEvent, EventLogEntryType.Warning, m_sSource, m_iEventID);
		}
		
		/// <summary>
		/// EventLog.WriteEntry can throw, for example when the source is not registered and cannot
		/// be created; the empty catch swallows it, so a failed entry is silent and the caller
		/// continues.
		/// </summary>
		private static void LogMsg(string sEvent, EventLogEntryType type, string sSource, int eventID)
		{
			try 
			{
			    EventLog.WriteEntry(sSource, sEvent, type, eventID);
			} 
			catch (Exception) 
			{
			}
		}
	}
}
