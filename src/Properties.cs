/*
 * Reads typed values from a Hashtable of decoded JSON, converting each with the invariant culture,
 * and wraps nested tables as further Properties over the same Hashtable, so writes through
 * SetObject on a section reach its parent.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A table of settings decoded from JSON: an absent section gives an empty Properties, an absent
/// list an empty list, and an absent value the default.
/// </summary>
public class Properties
{
	private Hashtable _table;
	
	public Properties() : this(new Hashtable())
	{
	}
	
	public Properties(Hashtable table)
	{
		_table = table;
	}
	
	public bool ContainsKey(string key)
	{
		return _table.ContainsKey(key);
	}
	
	public void SetObject(string key, object value)
	{
		_table[key] = value;
	}
	
	public Properties GetProperties(string key)
	{
		Hashtable section = _table[key] as Hashtable;
		// A missing key or a non-table value yields a fresh empty table, so values set on it are
		// kept nowhere else.
		return section != null ? new Properties(section) : new Properties();
	}
	
	public int GetInt(string key)
	{
		return GetInt(key, 0);
	}
	
	public int GetInt(string key, int defaultValue)
	{
		return Get<int>(key, defaultValue);
	}
	
	public float GetFloat(string key)
	{
		return GetFloat(key, 0f);
	}
	
	public float GetFloat(string key, float defaultValue)
	{
		return Get<float>(key, defaultValue);
	}
	
	public bool GetBool(string key)
	{
		return GetBool(key, false);
	}
	
	public bool GetBool(string key, bool defaultValue)
	{
		return Get<bool>(key, defaultValue);
	}
	
	public string GetString(string key)
	{
		return GetString(key, null);
	}
	
	public string GetString(string key, string defaultValue)
	{
		return Get<string>(key, defaultValue);
	}
	
	public List<T> GetList<T>(string key)
	{
		List<T> list = new List<T>();
		ArrayList items = _table[key] as ArrayList;
		if(items != null)
		{
			foreach(object item in items)
			{
				// Table items are cast straight to T, so lists of sections must be read as
				// Properties; other items go through Convert.
				list.Add(item is Hashtable ? (T)(object)new Properties((Hashtable)item) : Convert<T>(item));
			}
		}
		return list;
	}
	
	private T Get<T>(string key, T defaultValue)
	{
		object value = _table[key];
		// A missing key and a key stored as null both give the default.
		if(value == null)
		{
			return defaultValue;
		}
		
		return Convert<T>(value);
	}
	
	private static T Convert<T>(object value)
	{
		// A value that cannot be converted throws; a stored 3.7 read as an int becomes 4, because
		// ChangeType rounds rather than truncates.
		return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
	}
}
