/*
 * Holds one named value whose type is fixed by its default. Unless it is read-only, the value is
 * saved through ExtendedPlayerPrefs under its key. Reads go through GetValue, which picks a branch
 * by Type. Writes go through the Value setter, which keeps read-only values in memory and hands
 * the rest to SetValue to parse and store. Only string, int, float and bool are handled, and bools
 * are stored as the ints 1 and 0.
 */
using UnityEngine;

using System;
	

public class DataField
{
	/// <summary>
	/// In-memory value, the only store that read-only fields use; a read that finds it null refills
	/// it from DefaultValue.
	/// </summary>
	private object _Value;
	
	public DataField(string key, object defaultValue = null, bool readOnly = false)
	{
		Key = key;
		DefaultValue = defaultValue;
		ReadOnly = readOnly;
		
		// A null default leaves Type unset and forces ReadOnly, so this field never writes to
		// prefs.
		if (defaultValue != null)
		{
			Type = defaultValue.GetType();
		}
		else
		{
			ReadOnly = true;
		}
		
		_Value = defaultValue;
	}
	
	/// <summary>
	/// Type is given directly here, and DefaultValue and the in-memory value stay null.
	/// </summary>
	public DataField(string key, Type type, bool readOnly = false)
	{
		Key = key;
		Type = type;
		ReadOnly = readOnly;
	}
	
	public string Key { 
		get;
		set;
	}
	
	public Type Type { 
		get;
		set;
	}
	
	public object DefaultValue { 
		get;
		set;
	}
	
	public object Value {
		get {
			return GetValue();
		}
		set {
			// Read-only fields are set in memory only; writable ones go through SetValue, and its
			// false result on unparsable input is dropped here.
			if (ReadOnly)
			{
				_Value = value;
			}
			else
			{
				SetValue(value);
			}
		}
	}

	public bool ReadOnly { 
		get;
		set;
	}
	
	public override string ToString()
	{
		return string.Format("[DataField: Key={0}, Type={1}, DefaultValue={2}, Value={3}]", Key, Type, DefaultValue, Type == null ? "Undefine" : Key);
	}
	
	private object GetValue()
	{
		Type t = Type;
		string key = Key;

        if (_Value == null)
        {
            _Value = DefaultValue;
        }

		if (t == typeof(string))
		{
		    // Read-only strings come from memory; writable ones come from prefs, with DefaultValue
		    // when the key is absent.
		    if (ReadOnly)
		    {
		        return _Value.ToString();
		    }

			return ExtendedPlayerPrefs.GetString(key, (string)DefaultValue);
		}
		
		if (t == typeof(int))
		{
            if (ReadOnly)
            {
                int val = (int)DefaultValue;
                int.TryParse(_Value.ToString(), out val);
                return val;
            }

			return ExtendedPlayerPrefs.GetInt(key, (int)DefaultValue);
		}
		
		if (t == typeof(float))
		{
            if (ReadOnly)
            {
                float val = (float)DefaultValue;
                float.TryParse(_Value.ToString(), out val);
                return val;
            }

			return ExtendedPlayerPrefs.GetFloat(key, (float)DefaultValue);
		}
		
		if (t == typeof(bool))
		{
			if (ReadOnly)
			{
                bool val = (bool)DefaultValue;
                bool.TryParse(_Value.ToString(), out val);
                return val;
			}
			
			// Bools are stored as ints, so a stored 1 reads true and any other stored number reads
			// false.
			int temp = ExtendedPlayerPrefs.GetInt(key, (bool)DefaultValue ? 1 : 0);
			
			return temp == 1;
		}
		
		throw new NotImplementedException("Not allow, the Value for the key '" + Key + "' is undefine!");
	}
	
	private bool SetValue(object data)
	{
		if (data == null)
		{
			return false;
		}
		
		Type t = Type;
		string key = Key;
		
		if (t == typeof(string))
		{
			string temp = data.ToString();
			ExtendedPlayerPrefs.SetString(key, temp);
		}
		else if (t == typeof(int))
		{
			int temp = 0;
			// Input goes through ToString and is then parsed, so an int field accepts "42" or 42
			// but rejects 3.5 and stores nothing.
			if (!Int32.TryParse(data.ToString(), out temp))
			{
				return false;
			}
			ExtendedPlayerPrefs.SetInt(key, temp);
		}
		else if (t == typeof(float))
		{
			float temp = 0;
			if (!float.TryParse(data.ToString(), out temp))
			{
				return false;
			}

			ExtendedPlayerPrefs.SetFloat(key, temp);
		}
		else if (t == typeof(bool))
		{
			bool temp = false;
			if (!Boolean.TryParse(data.ToString(), out temp))
			{
				return false;
			}
			
			ExtendedPlayerPrefs.SetInt(key, temp ? 1 : 0);
		}
		
		// Types outside the four branches also reach here and report success without storing
		// anything.
		return true;
	}
}
