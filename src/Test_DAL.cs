/*
 * Provides an in-game debug console. OnGUI draws a text field and a run button, and passes the
 * typed line to processCmd, which splits it into a command key and an operand and looks the key up
 * in a dictionary of string handlers. Every handler takes the command and operand and returns text
 * that begins by echoing them; that text replaces the label under the field. Most handlers are
 * static methods on DelegateCMDProcessor that read or change DAL pet and item data. Test_DAL keeps
 * one instance alive across scene loads through a static singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DelegateCMDProcessor
{
	/// <summary>
	/// Lists the names of this class's public static methods. If ListItem is among them, it is then
	/// called through reflection with a null command and operand, which makes it list every item.
	/// </summary>
	public static string M(string cmd,string operand)
	{
		string s = "<" + cmd + "> [" + operand + "]\n";
        Type type = typeof(DelegateCMDProcessor);
        MethodInfo method_ListItem = null;
        foreach (MethodInfo methodInfo in type.GetMethods()) 
        {
            if (methodInfo.IsStatic && methodInfo.IsPublic)
            {
                s += methodInfo.Name + " ";
            }
            if (methodInfo.Name == "ListItem")
            {
                method_ListItem = methodInfo;
            }
        }
        if (method_ListItem != null)
        {
            s += "\n" + method_ListItem.Invoke(null, new object[2]).ToString();
        }

        return s;
	}

	public static string ex(string cmd,string operand)
	{
		throw new Exception("test Exception");
	}

	/// <summary>
	/// operand is string itemIds<,>
	/// default list all item
	/// </summary>
	public static string ListItem(string cmd,string operand)
	{
        string s = "<" + cmd + "> [" + operand + "]\n";
		HashSet<string> ids = null;
		if(!string.IsNullOrEmpty(operand))
		{
			// Ids are split on commas and matched exactly, so a space after a comma becomes part
			// of the next id.
			ids = new HashSet<string>(operand.Split(','));
		}
		foreach(DAL.DALPetItem item in DAL.DALPetItem.AllList())
		{
			if(ids == null || ids.Contains(item.ItemId))
			{
				s += item.ToString() + "\n";
			}
		}
		return s;
	}

	/// <summary>
	/// operand is string itemId
	/// </summary>
	public static string BuyItem(string cmd,string operand)
	{
        string s = "<" + cmd + "> [" + operand + "]\n";
		// BuyItem, EatItem and ActiveItem share one shape: look the item up by id, report a miss,
		// and otherwise append what the item method returns.
		DAL.DALPetItem item = DAL.DALPetItem.GetObjById(operand);
		if(item == null)
		{
			return s + "not found item '" + operand + "'";
		}
		else
		{
			return s + item.Buy();
		}
	}

	/// <summary>
	/// operand is string itemId
	/// </summary>
	public static string EatItem(string cmd,string operand)
	{
        string s = "<" + cmd + "> [" + operand + "]\n";
		DAL.DALPetItem item = DAL.DALPetItem.GetObjById(operand);
		if(item == null)
		{
			return s + "not found item '" + operand + "'";
		}
		else
		{
			return s + item.Eat();
		}
	}

	/// <summary>
	/// operand is string itemId
	/// </summary>
	public static string ActiveItem(string cmd,string operand)
	{
        string s = "<" + cmd + "> [" + operand + "]\n";
		DAL.DALPetItem item = DAL.DALPetItem.GetObjById(operand);
		if(item == null)
		{
			return s + "not found item '" + operand + "'";
		}
		else
		{
			return s + item.Active();
		}
	}

    public static string Pet(string cmd, string operand)
    {
        string s = "<" + cmd + "> [" + operand + "]\n";
        s += DAL.DALPetInfo.GetString() + "\n\n";
        s += DAL.DALPetExp.GetString() + "\n\n";
        s += DAL.DALPetStatus.GetString();
        return s;
    }

    /// <summary>
    /// operand is string time<,>
    /// </summary>
    public static string DASM(string cmd, string operand)
    {
        string s = "<" + cmd + "> [" + operand + "]\n";
        s += DAL.DALPetStatus.GetString();
        // The operand is read as a float number of minutes. The status is printed before and after
        // UpdateStatusByMinutes runs with the "S_sleep" argument.
        float t = 1;
        float.TryParse(operand, out t);
        s += "\nDecreaseAllStatusByMinutes " + t + "\n\n";
        DAL.DALPetStatus.UpdateStatusByMinutes(t, false, "S_sleep");
        s += DAL.DALPetStatus.GetString();
        return s;
    }

    /// <summary>
    /// operand is Dictionary<string,double> json object
    /// </summary>
    public static string USED(string cmd, string operand)
    {
        string s = "<" + cmd + "> [" + operand + "]\n";
        s += DAL.DALPetStatus.GetString();
        // The operand must be a JSON object mapping string keys to numbers, such as {"a":5}. The
        // status is printed before and after the dictionary is applied.
        var dict = LitJson.JsonMapper.ToObject<Dictionary<string, double>>(operand);
        if (dict == null)
        {
            s += "\ndict is null";
        }
        else
        {
            s += "\nUpdateStatusByEffectDict " + operand + "\n\n";
            DAL.DALPetStatus.UpdateStatusByEffectDict(dict);
            s += DAL.DALPetStatus.GetString();
        }
        return s;
    }

    /// <summary>
    /// operand is level name
    /// </summary>
    public static string LoadLevel(string cmd, string operand)
    {
        string s = "<" + cmd + "> [" + operand + "]\n";
        try
        {
            int i = 0;
            if (string.IsNullOrEmpty(operand))
            {
                // An empty operand reloads the current scene by its build index. Otherwise the
                // operand is a build index, and text that fails to parse leaves i at 0.
                i = SceneManager.GetActiveScene().buildIndex;
            }
            else
            {
                int.TryParse(operand, out i);
            }
            SceneManager.LoadScene(i);
        }
        catch (Exception e)
        {
            s += e.Message;
        }
        return s;
    }
}

public class Test_DAL : MonoBehaviour
{
    //info for debug
    string m_lastLog = string.Empty;
    //str for debug cmd
    string m_lastCmd = "M";
    //singleton
    private static Test_DAL s_singleton = null;


    void Start()
    {
        // A second Test_DAL destroys only this component and leaves its GameObject, so the first
        // instance keeps handling commands.
        if (s_singleton != null)
        {
            GameObject.Destroy(this);
            return;
        }

        DontDestroyOnLoad(gameObject);
        s_singleton = this;

        enabled = true;
        name = "_Singleton_" + GetType().Name + "_Inited";
		InitDict();
    }

    private delegate string DelgateCMD(string cmd,string operand);
    private Dictionary<string,DelgateCMD> m_scDict;

	void InitDict()
	{
        if (s_singleton == null)
        {
            s_singleton = this;
        }
		if(m_scDict == null)
		{
            m_scDict = new Dictionary<string, DelgateCMD>();
		}
		else
		{
			// Clearing before re-adding lets InitDict run again without Add throwing on duplicate
			// keys.
			m_scDict.Clear();
		}
		// The empty key makes pressing run on an empty field show the command list, as list, ? and
		// help also do.
		m_scDict.Add(string.Empty,T_help);
		m_scDict.Add("list",T_help);
		m_scDict.Add("?",T_help);
		m_scDict.Add("help",T_help);

        m_scDict.Add("M",DelegateCMDProcessor.M);
		m_scDict.Add("ex",DelegateCMDProcessor.ex);
		m_scDict.Add("Pet",DelegateCMDProcessor.Pet);
		m_scDict.Add("ListItem",DelegateCMDProcessor.ListItem);
		m_scDict.Add("BuyItem",DelegateCMDProcessor.BuyItem);
		m_scDict.Add("EatItem",DelegateCMDProcessor.EatItem);
		m_scDict.Add("ActiveItem",DelegateCMDProcessor.ActiveItem);
        m_scDict.Add("DASM", DelegateCMDProcessor.DASM);
        m_scDict.Add("USED", DelegateCMDProcessor.USED);
        m_scDict.Add("LoadLevel", DelegateCMDProcessor.LoadLevel);
		
	}

    public static Test_DAL GetSingleton()
    {
        return s_singleton;
    }

	/// <summary>
	/// CMD: help cmd
	/// operand is null
	/// </summary>
	public string T_help(string cmd,string operand)
	{
		string res = "<" + cmd + "> [" + operand + "]\n";
        // This reads the singleton's dictionary rather than this instance's, so the list shows the
        // registered commands.
        foreach (string cmdKey in GetSingleton().m_scDict.Keys)
        {
            res += cmdKey + " ";
        }
		return res;
	}







    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
        GUILayout.BeginHorizontal();
        m_lastCmd = GUILayout.TextField(m_lastCmd);
        if (GUILayout.Button("run", GUILayout.Width(100)))
        {
            // Exceptions from a handler, such as the one ex throws, are not caught here.
            m_lastLog = processCmd(m_lastCmd);
        }
        GUILayout.EndHorizontal();
        GUILayout.Label(m_lastLog);
        GUILayout.EndArea();

    }

    private string processCmd(string allCmd)
    {
        // Text before the first space is the key, and everything after it, spaces included, is the
        // operand. For example, "DASM 30" gives key "DASM" and operand "30"; text with no space is
        // all key and has an empty operand.
        int cmdIdx = m_lastCmd.IndexOf(' ');
        string cmd = string.Empty;
        string operand = string.Empty;
        if (cmdIdx == -1)
        {
            cmd = allCmd;
        }
        else
        {
            cmd = allCmd.Substring(0, cmdIdx);
            operand = allCmd.Substring(cmdIdx + 1);
        }
        // If the dictionary was never built, build it and retry; the retry finds it filled, so
        // this recurses only once.
        if(m_scDict == null)
        {
            InitDict();
            return processCmd(allCmd);
        }
        if (m_scDict.ContainsKey(cmd))
        {
            string res = m_scDict[cmd](cmd,operand);
            return res;
        }
        else
        {
            return "!not found cmd '" + cmd + "'";
        }

    }

}
