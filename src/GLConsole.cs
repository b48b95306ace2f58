/*
 * Static logger that runs only in debug builds. Each message is stamped with wall-clock and game
 * time, then sent to the Unity console, a file under the persistent data path and a UDP endpoint.
 * On first use, LoadLOGCONF reads log.conf.txt to switch the file and UDP outputs and to set the
 * UDP target. If reading or parsing fails, it writes the current settings to that file instead.
 * File and UDP errors are caught, so they do not reach the caller.
 */
using UnityEngine;
using System;

/**
 * 输出日志的工具类
 */
public class GLConsole
{
	// = false to save Memory
	static private bool DBG_USE_LOG_FILE = true;

	// = false to save Memory
	static private bool DBG_USE_LOG_UDP = true;

	static private System.Net.Sockets.UdpClient s_m_udpLogger_udpClient;
	static private System.Net.IPEndPoint s_m_udpLogger_ipEndClient;

	static private string s_m_logfile = "log.txt";
	static private bool s_m_is_firstLogFile = true;

	static private string s_m_udpLogger_ip = "10.5.90.42";
	static private int s_m_udpLogger_port = 8888;
	
	/// <summary>
	/// Set before the file is read, so a missing or malformed config is handled only once per run.
	/// </summary>
	static private bool s_m_is_LOGCONF_loaded = false;
	
	/**
	 * 输出日志
	 */
	static public void Log(System.Object obj)
	{
		if(UnityEngine.Debug.isDebugBuild == false)
			return;

		LoadLOGCONF();
		
		string s =
				System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") 
			+ " : " + UnityEngine.Time.time.ToString("F3")
			+ " : " + obj + "\n*************\n"; 
		
		// --- log via Debug ---
		UnityEngine.Debug.Log(s);

		// --- log via file
		if(DBG_USE_LOG_FILE)
			fileLogger_Write(s);
		
		// --- log via udp
		if(DBG_USE_LOG_UDP)
			udpLogger_UDPSend(s);
	}

	static private void fileLogger_Write(string str)
	{
		try {
			string fAbsPath = DB.PlatformHelper.PersistenceDataPath() + "/" + s_m_logfile;
			
			// The first write of a run replaces the previous run's log; later writes append.
			if(s_m_is_firstLogFile)
			{
				s_m_is_firstLogFile = false;
				System.IO.File.WriteAllText (fAbsPath, str, System.Text.Encoding.UTF8);
			}
			else
				System.IO.File.AppendAllText (fAbsPath, str, System.Text.Encoding.UTF8);
		} catch {
			// ignore
		}
	}
	
	static private void udpLogger_UDPSend(string str)
	{
		try {
			// Created lazily on the first send, after LoadLOGCONF has had its chance to change the
			// address and port.
			if(s_m_udpLogger_udpClient == null)
			{
				s_m_udpLogger_udpClient = new System.Net.Sockets.UdpClient();
				s_m_udpLogger_ipEndClient = new System.Net.IPEndPoint(System.Net.IPAddress.Parse(s_m_udpLogger_ip), s_m_udpLogger_port);
			}
			
			byte[] xxbytes = System.Text.Encoding.UTF8.GetBytes(str);
			s_m_udpLogger_udpClient.Send(xxbytes, xxbytes.Length, s_m_udpLogger_ipEndClient);
		} catch {
			// ignore
		}
	}

	static private void LoadLOGCONF()
	{
		// load once
		try {
			if(s_m_is_LOGCONF_loaded)
				return;
			
			s_m_is_LOGCONF_loaded = true;
			
			string msg = System.IO.File.ReadAllText (DB.PlatformHelper.PersistenceDataPath() + "/log.conf.txt", System.Text.Encoding.UTF8);
			LitJson.JsonData jsobj = LitJson.JsonMapper.ToObject(msg);
			
			DBG_USE_LOG_FILE = (bool)jsobj["DBG_USE_LOG_FILE"];
			DBG_USE_LOG_UDP = (bool)jsobj["DBG_USE_LOG_UDP"];
			s_m_udpLogger_ip = (string)jsobj["LOG_UDP_IP"];
			// A missing key or wrong type throws and falls into SaveLOGCONF. It rewrites the file
			// from the current values, including any keys already applied above.
			s_m_udpLogger_port = (int)jsobj["LOG_UDP_PORT"];
			
		} catch {
			// save LOGCONF by default
			SaveLOGCONF();
		}
	}
	
	static private void SaveLOGCONF()
	{
		try {
			LitJson.JsonData jsobj = new LitJson.JsonData();
			jsobj["DBG_USE_LOG_FILE"] = DBG_USE_LOG_FILE;
			jsobj["DBG_USE_LOG_UDP"] = DBG_USE_LOG_UDP;
			jsobj["LOG_UDP_IP"] = s_m_udpLogger_ip;
			jsobj["LOG_UDP_PORT"] = s_m_udpLogger_port;
			
			string msg = LitJson.JsonMapper.ToJson(jsobj);
			System.IO.File.WriteAllText (DB.PlatformHelper.PersistenceDataPath() + "/log.conf.txt", msg, System.Text.Encoding.UTF8);
		} catch {
			// ignore
		}
	}
}
