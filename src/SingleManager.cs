/*
 * Lazily creates one process-wide holder for the client's managers. Init creates each manager on
 * first use; on later calls it clears the download and timer managers instead of recreating them.
 * The getters return the held instances, which are null until Init has run, except GetRAssetMap,
 * which creates its map on demand.
 */
using System;
using System.Reflection;
using Client;

public class SingleManager
{

    #region 兼容
    /// <summary>
    /// Passed to GetConstructor so that only a parameterless constructor matches.
    /// </summary>
    public static readonly Type[] EmptyTypes = new Type[0];
    #endregion

    static private SingleManager s_Instance;
    static private System.Object SyncRoot = new System.Object();
    public static SingleManager Singleton
    {
        get
        {
            // The outer check avoids the lock once the instance exists. The inner check, under the
            // lock, stops two threads from both creating it.
            if (s_Instance == null)
            {
                lock (SyncRoot)
                {
                    if (s_Instance == null)
                    {
                        // Finds the non-public parameterless constructor by reflection and throws
                        // InvalidOperationException when there is none.
                        ConstructorInfo ctor = typeof(SingleManager).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, EmptyTypes, null);
                        if (ctor == null)
                            throw new InvalidOperationException("class must contain a private constructor");
                        s_Instance = (SingleManager)ctor.Invoke(null);
                    }
                }
            }
            return s_Instance;
        }
    }

    private SingleManager()
    {
    }

    MethodManager mMethodManager;
    DownLoadManager mDownLoadManager;
    GameConfig mGameConfig;
    RAssetMap mRassetMap;
    TimerManager mTimerManager;
    SocketClient mSocketClient;
    NativeWebView mNativeWebView;
    ClientVersion mClientVersion;

    /// <summary>
    /// The method manager is created only once, so methodName matters only until that succeeds.
    /// Init("Math") looks up a type named "MathMethodAdapter". If that type is missing, Init logs
    /// and returns early, leaving the managers below it uncreated. If the type does not implement
    /// IMethodAdapter, the cast gives null and MethodManager falls back to its default adapter.
    /// </summary>
    public void Init(string methodName = "")
    {
        // 初始化类.
        if (mMethodManager == null)
        {
            if (string.IsNullOrEmpty(methodName))
            {
                mMethodManager = new MethodManager(null);
            }
            else
            {
                Type type = Type.GetType(StringUtils.LinkText(methodName, "MethodAdapter"));
                if(type == null)
                {
                    LogUtils.LogError(StringUtils.LinkText("There is no class named ", methodName, "MethodAdapter"));
                    return;
                }
                mMethodManager = new MethodManager(Activator.CreateInstance(type) as IMethodAdapter);
            }
        }


        if (mDownLoadManager == null)
        {
            mDownLoadManager = DownLoadManager.Singleton;
        }
        else
        {
            mDownLoadManager.Clear();
        }

        if (mGameConfig == null)
        {
            mGameConfig = new GameConfig();
        }

        if (mRassetMap == null)
        {
            mRassetMap = new RAssetMap();
        }

        if(mTimerManager == null)
        {
            mTimerManager = new TimerManager();
        }
        else
        {
            // Clear is called on the TimerManager type rather than on the held instance.
            TimerManager.Clear();
        }

        if(mSocketClient == null)
        {
            mSocketClient = new SocketClient();
        }

        if(mNativeWebView == null)
        {
            mNativeWebView = new NativeWebView();
        }

        if(mClientVersion == null)
        {
            mClientVersion = new ClientVersion();
        }
        Loom.Initialize();
    }

    public NativeWebView GetNativeWebView()
    {
        return mNativeWebView;
    }

    public TimerManager GetTimeManager()
    {
        return mTimerManager;
    }



    public MethodManager GetMethodManager()
    {
        return mMethodManager;
    }

    public DownLoadManager GetDownLoadManager()
    {
        return mDownLoadManager;
    }

    public SocketClient GetSocketClient()
    {
        return mSocketClient;
    }

    public GameConfig GetGameConfig()
    {
        return mGameConfig;
    }

    public RAssetMap GetRAssetMap()
    {
        if (mRassetMap == null)
        {
            mRassetMap = new RAssetMap();
        }
        return mRassetMap;
    }

    public ClientVersion GetVersion()
    {
        return mClientVersion;
    }
}
