/*
 * Wraps Unity's PlayerPrefs in a singleton and stores int, float and string values under string
 * keys. Every typed setter goes through _SetValue, which picks the PlayerPrefs call from the
 * value's runtime type and by default flushes to disk at once. Arrays are stored one key per
 * element, with the index appended to the key. Getters fall back to a caller-given default.
 * TRecord gives singleton subclasses string load and save through this class.
 */
using System;
using UnityEngine;

namespace Client
{
    /// <summary>
    /// Load returns "" for a missing key, because GetString's default is "". Save flushes right
    /// away, because isSaveImmediately defaults to true.
    /// </summary>
    public abstract class TRecord<T> : TSingleton<T>
    {
        protected string Load(string key)
        {
            return PlayerPrefsSystem.Singleton.GetString(key);
        }

        protected void Save(string sKey, string sValue)
        {
            PlayerPrefsSystem.Singleton.SetString(sKey, sValue);
        }
    }

	public class PlayerPrefsSystem : TSingleton<PlayerPrefsSystem>
	{
		//------------------------------------------------------------
		// Public Method
		//------------------------------------------------------------
		/// <summary>
		/// 清空已存储内容
		/// </summary>
		public void Clear()
		{
			PlayerPrefs.DeleteAll();
		}

		/// <summary>
		/// 保存已存储内容
		/// </summary>
		public void Save()
		{
			PlayerPrefs.Save();
		}

		/// <summary>
		/// 删除已存储内容
		/// </summary>
		/// <param name="key"></param>
		public void DeletePref(string key)
		{
			PlayerPrefs.DeleteKey(key);
		}

		/// <summary>
		/// 是否存储过Value
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public bool HasPref(string key)
		{
			return PlayerPrefs.HasKey(key);
		}

		//------------------------------------------------------------
		// Public Method: 存储/读取单体数据
		//------------------------------------------------------------
		public void SetInt(string key, int value, bool isSaveImmediately = true)
		{
			_SetValue(key, value, isSaveImmediately);
		}
		/// <summary>
		/// A missing key returns -1 unless the caller passes another default.
		/// </summary>
		public int GetInt(string key, int defaultValue = -1)
		{
			return _GetValue(key, defaultValue);
		}

		public void SetFloat(string key, float value, bool isSaveImmediately = true)
		{
			_SetValue<float>(key, value, isSaveImmediately);
		}
		public float GetFloat(string key, float defaultValue = 0.0f)
		{
			return _GetValue(key, defaultValue);
		}

		public void SetString(string key, string value, bool isSaveImmediately = true)
		{
			_SetValue(key, value, isSaveImmediately);
		}
		public string GetString(string key, string defaultValue = "")
		{
			return (string)_GetValue(key, defaultValue);
		}

		//------------------------------------------------------------
		// Public Method: 存储/读取列表数据
		//------------------------------------------------------------
		public void SetValueList(string key, int[] value, bool isSaveImmediately = true)
		{
			_SetValueArray(key, value, isSaveImmediately);
		}
		/// <summary>
		/// The element count has to be passed in, because only the elements are stored and no
		/// length key is kept. Indexes that were never written come back as defaultValue.
		/// </summary>
		public int[] GetValueList(string key, int count, int defaultValue = -1)
		{
			return _GetValueArray(key, count, defaultValue);
		}

		public void SetValueList(string key, float[] value, bool isSaveImmediately = true)
		{
			_SetValueArray(key, value, isSaveImmediately);
		}
		public float[] GetValueList(string key, int count, float defaultValue = 0f)
		{
			return _GetValueArray(key, count, defaultValue);
		}

		public void SetValueList(string key, string[] value, bool isSaveImmediately = true)
		{
			_SetValueArray(key, value, isSaveImmediately);
		}
		public string[] GetValueList(string key, int count, string defaultValue = "")
		{
			return _GetValueArray(key, count, defaultValue);
		}

		//------------------------------------------------------------
		// Private Method
		//------------------------------------------------------------
		private void _SetValue<T>(string key, T value, bool isSaveImmediately = true)
		{
			// The branch is picked from the runtime type of value, so a null value throws here. A
			// type other than int, float or string writes nothing, but the flush below still runs.
			Type arrType = value.GetType();

			if (typeof(int) == arrType)
				PlayerPrefs.SetInt(key, (int)(object)value);
			else if (typeof(float) == arrType)
				PlayerPrefs.SetFloat(key, (float)(object)value);
			else if (typeof(string) == arrType)
				PlayerPrefs.SetString(key, (string)(object)value);

			if (isSaveImmediately)
				Save();
		}

		/// <summary>
		/// defaultValue decides both which PlayerPrefs reader is used and the fallback value.
		/// GetString(key, null) throws here, because GetType is called on null.
		/// </summary>
		private T _GetValue<T>(string key, T defaultValue)
		{
			object value = defaultValue;

			Type varType = defaultValue.GetType();
			if (typeof(int) == varType)
				value = PlayerPrefs.GetInt(key, (int)(object)defaultValue);
			else if (typeof(float) == varType)
				value = PlayerPrefs.GetFloat(key, (float)(object)defaultValue);
			else if (typeof(string) == varType)
				value = PlayerPrefs.GetString(key, (string)(object)defaultValue);

			return (T)value;
		}

		/// <summary>
		/// Element i goes under key + i, so key "lv" with three items writes "lv0", "lv1" and
		/// "lv2". Per-element flushes are turned off and one flush runs at the end. A null array
		/// writes nothing. A shorter array leaves keys from an earlier, longer write in place, so a
		/// later read with a larger count still sees those old values.
		/// </summary>
		private void _SetValueArray<T>(string key, T[] value, bool isSaveImmediately = true)
		{
			if (null == value)
				return;

			for (int i = 0; i < value.Length; ++i)
			{
				_SetValue(key + i.ToString(), value[i], false);
			}

			if (isSaveImmediately)
				Save();
		}

		private T[] _GetValueArray<T>(string key, int count, T defaultValue)
		{
			// A count of zero or less returns null, not an empty array.
			if (count <= 0) return null;

			T[] ret = new T[count];
			for (int i = 0; i < count; ++i)
			{
				ret[i] =  _GetValue(key + i.ToString(), defaultValue);
			}
			return ret;
		}

		PlayerPrefsSystem() {}
	}

}
