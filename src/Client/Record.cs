/*
 * Keeps the client's settings records and runtime game data. DataManager holds one DataBase per
 * generic type key. On Init it rebuilds the persisted records from strings saved in PlayerPrefs
 * under their Record_Type names. Later saves are queued and written by Tick, using each record's
 * Format output. GameSetting and PlayerSetting are the persisted records and use LitJson. Bad or
 * missing input resets them through Clear. GameData is a separate singleton whose static
 * properties expose in-memory game data objects. Init must run before records are read, and Tick
 * must keep running or queued saves never reach storage.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using LitJson;
using System;
using Client.Framework;


namespace Client
{
    /// <summary>
    /// RecordType decides whether a record is persisted. Records typed none live only in memory:
    /// they are never saved and DataManager.Clear removes them.
    /// </summary>
    public abstract class DataBase
    {
        protected Record_Type m_recordType;
        public Record_Type RecordType
        {
            get { return m_recordType; }
        }

        public DataBase(Record_Type recordType)
        {
            m_recordType = recordType;
        }

        public abstract DataBase Deserialize(object param);

        /// <summary>
        /// This base version returns a type-handle string, not content, so any record that is saved
        /// needs to override Format.
        /// </summary>
        public virtual string Format()
        {
            return GetType().TypeHandle.Value.ToString();
        }

        /// <summary>
        /// This base version does nothing. Only PlayerSetting overrides it, so a GameSetting that
        /// fails to load keeps the values its constructor set.
        /// </summary>
        public virtual void Clear()
        {

        }
    }

    public class DataManager : TRecord<DataManager>
    {

        /// <summary>
        /// The m_Inited flag makes any later call a no-op. The first call empties the map and
        /// reloads every persisted record.
        /// </summary>
        public void Init()
        {
            if (m_Inited) return;
            m_Inited = true;
            m_Datas.Clear();
            LoadData();
        }

        public void SetData<T>(T data, bool bSave = false) where T : DataBase
        {
            // The key is the handle of the generic argument T, not of data's runtime type. A
            // record passed through a variable typed DataBase is filed under the DataBase key, and
            // GetData<PlayerSetting> will not find it there.
            IntPtr ptr = typeof(T).TypeHandle.Value;
            m_Datas[ptr] = data;

            // A none record is stored but never queued for saving, even when bSave is true.
            if (data.RecordType == Record_Type.none)
            {
                return;
            }

            if (bSave)
            {
                SaveData(ptr);
            }
        }

        /// <summary>
        /// Only in-memory (none) records are dropped. Persisted records stay in the map.
        /// </summary>
        public void Clear()
        {
            List<IntPtr> iDel = new List<IntPtr>();
            foreach (KeyValuePair<IntPtr, DataBase> kv in m_Datas)
            {
                if (kv.Value.RecordType == Record_Type.none)
                {
                    iDel.Add(kv.Key);
                }
            }
            foreach (IntPtr v in iDel)
            {
                m_Datas.Remove(v);
            }
        }

        /// <summary>
        /// When no record is registered, this returns a new default instance without storing it.
        /// Changes made to that instance are lost unless it is later passed to SetData.
        /// </summary>
        public T GetData<T>() where T : DataBase, new()
        {
            DataBase ret = null;
            IntPtr ptr = typeof(T).TypeHandle.Value;
            if (!m_Datas.TryGetValue(ptr, out ret))
            {
                return new T();
            }

            return (T)ret;
        }

        /// <summary>
        /// The new record is registered but not queued for saving, because SetData is called with
        /// bSave false.
        /// </summary>
        public T Deserialize<T>(object param) where T : DataBase, new()
        {
            T newData = new T();
            newData.Deserialize(param);
            SetData<T>(newData);

            return newData;
        }

        /// <summary>
        /// Drains the whole queue on every call. A record is written only if it is still registered
        /// and not none at that moment. Each write uses the record's current Format output under
        /// its enum name, for example "playerSetting", and TRecord.Save flushes PlayerPrefs once
        /// per record.
        /// </summary>
        public void Tick(long deltaTimeInMillisecond)
        {
            while (saveQueue.Count > 0)
            {
                IntPtr type = saveQueue.Dequeue();
                DataBase data = null;
                if (m_Datas.TryGetValue(type, out data) && data.RecordType != Record_Type.none)
                {
                    Save(data.RecordType.ToString(), data.Format());
                }
            }
        }

        /// <summary>
        /// The immediate path writes at once and leaves the queue alone, so an entry already queued
        /// is written again at the next Tick. The deferred path only enqueues.
        /// </summary>
        public void SaveData<T>(bool bImmediately = false) where T : DataBase
        {
            IntPtr ptr = typeof(T).TypeHandle.Value;
            if (bImmediately)
            {
                DataBase data = null;
                if (!m_Datas.TryGetValue(ptr, out data))
                {
                    return;
                }

                if (data.RecordType == Record_Type.none)
                {
                    return;
                }

                Save(data.RecordType.ToString(), data.Format());
            }
            else
            {
                SaveData(ptr);
            }
        }

        /// <summary>
        /// The Contains check merges repeated requests. Three SaveData&lt;PlayerSetting&gt;() calls
        /// before one Tick give a single write, taken from the record's state at that Tick.
        /// </summary>
        void SaveData(IntPtr type)
        {
            if (saveQueue.Contains(type))
            {
                return;
            }
            saveQueue.Enqueue(type);
        }

        void LoadData()
        {
            // Walks the enum from playerSetting to GameSetting by incrementing the value. Each
            // load reads the string last written under that enum name, or "" if nothing was
            // written.
            for (Record_Type type = Record_Type.playerSetting; type <= Record_Type.GameSetting; type++)
            {
                string value = Load(type.ToString());
                DataBase ret = null;
                switch (type)
                {
                    case Record_Type.playerSetting:
                        ret = Deserialize<PlayerSetting>(value);
                        break;
                    case Record_Type.GameSetting:
                        ret = Deserialize<GameSetting>(value);
                        break;
                }
                // Deserialize<T> has already registered the record under its own type. Because ret
                // is typed DataBase, this call files it a second time under the DataBase key.
                SetData(ret);
            }
        }
        Dictionary<IntPtr, DataBase> m_Datas = new Dictionary<IntPtr, DataBase>();
        Queue<IntPtr> saveQueue = new Queue<IntPtr>();
      /// <summary>
      /// Gets the PlayerData of the registered PlayerSetting. If no PlayerSetting is registered, it
      /// gets the PlayerData of a throwaway default instance instead.
      /// </summary>
      public PlayerData playerData
        {
            get
            {
                PlayerSetting ps = GetData<PlayerSetting>();
                if (ps != null)
                    return ps.playerData;
                return null;
            }
        }

     
      public GameSetting gameSetting
        {
            get
            {
                return GetData<GameSetting>();
            }
        }
        
        bool m_Inited = false;

        DataManager() { }

        /// <summary>
        /// Fields copy over only when the incoming value is non-empty or non-zero, so blank login
        /// fields keep the values already stored. LoginType, MasterWeixin and ParentMobile are
        /// always overwritten, with null becoming "". The save is only queued, so it reaches
        /// storage at the next Tick.
        /// </summary>
        public void SetPlayerData(WeixinLoginData data, PLAYERLOGINTYPE logintype)
        {
            PlayerSetting ps = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            if (ps != null)
            {
                if (!string.IsNullOrEmpty(data.studentNo))
                    ps.playerData.StudentNo = data.studentNo;
                if (!string.IsNullOrEmpty(data.teacherQrCode))
                    ps.playerData.TeacherQrCode = data.teacherQrCode;
                if (data.groupId != 0)
                    ps.playerData.GroupId = data.groupId;
                if (data.studentId != 0)
                    ps.playerData.StudentId = data.studentId;
                if (!string.IsNullOrEmpty(data.headPhoto))
                    ps.playerData.HeadPhoto = data.headPhoto;
                if (!string.IsNullOrEmpty(data.mobile))
                    ps.playerData.Mobile = data.mobile;
                if (!string.IsNullOrEmpty(data.token))
                    ps.playerData.UserToken = data.token;
                if (!string.IsNullOrEmpty(data.userName))
                    ps.playerData.UserName = data.userName;
                if (!string.IsNullOrEmpty(data.userId.ToString()))
                    ps.playerData.UserId = data.userId.ToString();
                if (!string.IsNullOrEmpty(data.inviteCode))
                    ps.playerData.InviteCode = data.inviteCode;

                ps.playerData.LoginType = logintype;
                ps.playerData.MasterWeixin = data.masterWeixin == null ? "" : data.masterWeixin;
                ps.playerData.ParentMobile = data.parentMobile == null ? "" : data.parentMobile;

                LogManager.Log("data.userName = " + data.userName);
                LogManager.Log("data.headPhoto = " + data.headPhoto);
                LogManager.Log("data.inviteCode = " + data.inviteCode);
                LogManager.Log("data.studentNo = " + data.studentNo);
                LogManager.Log("data.StudentId = " + data.studentId);
            }
            TSingleton<DataManager>.Singleton.SaveData<PlayerSetting>();
        }
    }

    /// <summary>
    /// Each static property reads or writes a field on the singleton instance. The constructor
    /// starts every field as a new object, but the setters can replace any of them, including with
    /// null.
    /// </summary>
    public class GameData : TSingleton<GameData>
    {

        static public GameMapData mapData
        {
            get { return Client.GameData.Singleton.m_MapData; }

            set { Client.GameData.Singleton.m_MapData = value; }
        }
        static public GameLifeData lifeData
        {
            get { return Client.GameData.Singleton.m_LifeData; }

            set { Client.GameData.Singleton.m_LifeData = value; }
        }
        static public GameGrowthNumData growthNumData
        {
            get { return Client.GameData.Singleton.m_GrowthNumData; }

            set { Client.GameData.Singleton.m_GrowthNumData = value; }
        }
        static public GamePlayerInfoData playerInfoData
        {
            get { return Client.GameData.Singleton.m_PlayerInfoData; }

            set { Client.GameData.Singleton.m_PlayerInfoData = value; }
        }
        static public GameRankData rankData
        {
            get { return Client.GameData.Singleton.m_RankData; }

            set { Client.GameData.Singleton.m_RankData = value; }
        }

        static public GameWeekSignData WeekSign
        {
            get { return Client.GameData.Singleton.m_gameWeekSign; }

            set { Client.GameData.Singleton.m_gameWeekSign = value; }
        }
        static public GameLevelPassData LevelPassData
        {
            get { return Client.GameData.Singleton.m_levelPassData; }

            set { Client.GameData.Singleton.m_levelPassData = value; }
        }
        static public GameDIYClassData DIYClassData
        {
            get { return Client.GameData.Singleton.m_GameDIYClassData; }

            set { Client.GameData.Singleton.m_GameDIYClassData = value; }
        }


        static public UserInfoData UserInfoData
        {
            get { return Client.GameData.Singleton.m_UserInfoData; }

            set { Client.GameData.Singleton.m_UserInfoData = value; }
        }

        static public GetConfData GetConfData
        {
            get { return Client.GameData.Singleton.m_GetConfData; }

            set { Client.GameData.Singleton.m_GetConfData = value; }
        }
        static public GetSectionListData GetSectionListData
        {
            get { return Client.GameData.Singleton.m_GetSectionListData; }

            set { Client.GameData.Singleton.m_GetSectionListData = value; }
        }
        static public GameConfigData ConfigData
        {
            get { return Client.GameData.Singleton.m_GameConfigData; }

            set { Client.GameData.Singleton.m_GameConfigData = value; }
        }

        GameMapData m_MapData;
        GameLifeData m_LifeData;
        GameGrowthNumData m_GrowthNumData;
        GamePlayerInfoData m_PlayerInfoData;
        GameRankData m_RankData;
        GameWeekSignData m_gameWeekSign;
        GameLevelPassData m_levelPassData;
        GameDIYClassData m_GameDIYClassData;
        UserInfoData m_UserInfoData;
        GetConfData m_GetConfData;
        GetSectionListData m_GetSectionListData;
        GameConfigData m_GameConfigData;
        GameData()
        {
            m_MapData = new GameMapData();
            m_LifeData = new GameLifeData();
            m_GrowthNumData = new GameGrowthNumData();
            m_PlayerInfoData = new GamePlayerInfoData();
            m_RankData = new GameRankData();
            m_gameWeekSign = new GameWeekSignData();
            m_levelPassData = new GameLevelPassData();
            m_GameDIYClassData = new GameDIYClassData();
            m_UserInfoData = new UserInfoData();
            m_GetConfData = new GetConfData();
            m_GetSectionListData = new GetSectionListData();
            m_GameConfigData = new GameConfigData();
        }

    }

    [Serializable]
    public class GameSetting : DataBase
    {
        public int MusicOn;
        public int AudioOn;
        public int FirstEnterGame;
        public GameSetting() : base(Record_Type.GameSetting)
        {
            MusicOn = 1;
            AudioOn = 1;
            FirstEnterGame = -1;
        }
        /// <summary>
        /// Despite its name, this copies from the argument into this instance.
        /// </summary>
        public void CopyTo(GameSetting gameSetting)
        {
            MusicOn = gameSetting.MusicOn;
            AudioOn = gameSetting.AudioOn;
            FirstEnterGame = gameSetting.FirstEnterGame;
        }

        public override string Format()
        {
            return JsonMapper.ToJson(this);
        }

        /// <summary>
        /// A non-string, an empty string or a parse failure leaves this fresh instance as its
        /// constructor set it, because Clear is not overridden. For example, input "" gives MusicOn
        /// 1, AudioOn 1 and FirstEnterGame -1.
        /// </summary>
        public override DataBase Deserialize(object param)
        {
            if (!(param is string))
            {
                Clear();
                return this;
            }

            string str = (string)param;
            if (string.IsNullOrEmpty(str))
            {
                Clear();
                return this;
            }

            try
            {
                GameSetting gs = JsonMapper.ToObject<GameSetting>(str);
                CopyTo(gs);
            }
            catch (Exception e)
            {
                Clear();
            }
            return this;
        }
    }

    public class PlayerSetting : DataBase
    {
        public PlayerData playerData = new PlayerData();
        public bool hasLogin()
        {
            return playerData != null && (!string.IsNullOrEmpty(playerData.UserToken));
        }
        public PlayerSetting() : base(Record_Type.playerSetting)
        {
        }

        /// <summary>
        /// A successful parse swaps in a new PlayerData object, so references kept to the old
        /// object no longer track this record. A parse that returns null clears the data in place
        /// instead.
        /// </summary>
        public override DataBase Deserialize(object param)
        {
            if (!(param is string))
            {
                Clear();
                return this;
            }

            string str = (string)param;
            if (string.IsNullOrEmpty(str))
            {
                Clear();
                return this;
            }

            try
            {
                PlayerData tpd = JsonMapper.ToObject<PlayerData>(str);
                if (tpd == null)
                {
                    Clear();
                    return this;
                }

              
             
                playerData = tpd;
             
            }
            catch (Exception e)
            {
                Clear();
            }
            return this;
        }

        /// <summary>
        /// Only playerData is serialized, not the wrapper, which matches the shape Deserialize
        /// reads back.
        /// </summary>
        public override string Format()
        {
            return JsonMapper.ToJson(playerData);
        }

        /// <summary>
        /// Resets the existing PlayerData in place, so references to it stay valid.
        /// </summary>
        public override void Clear()
        {
            playerData.Clear();
        }
    }


}
