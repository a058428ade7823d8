/*
 * Holds the ILRuntime domain that runs the downloaded hot-fix assembly. Init builds a fresh
 * AppDomain when the method name or version changes and loads the archived package. It then
 * registers CLR redirections, generated bindings, delegates and cross-binding adaptors, starts the
 * debug service and hands the domain to the network manager. Coroutine calls are forwarded to
 * ClientApp, and Clear or OnExitMethod tear the domain down.
 */
using Client;
using ILRuntime.Runtime.Enviorment;
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class MethodManager
{
    IMethodAdapter mMethodAdapter;
    public ILRuntime.Runtime.Enviorment.AppDomain AppDomain { get; private set; }

    string methodName = string.Empty;
    string serverVersion = string.Empty;
    NetWorkManager mNetWorkManager = new NetWorkManager();

    /// <summary>
    /// A null adapter falls back to DefaultMethodAdapter. SingleManager.Init passes null when it is
    /// given no method name.
    /// </summary>
    public MethodManager(IMethodAdapter adapter)
    {
        if (adapter == null)
        {
            mMethodAdapter = new DefaultMethodAdapter();
            return;
        }
        mMethodAdapter = adapter;
    }


    public static MethodManager Singleton
    {
        get
        {
            return SingleManager.Singleton.GetMethodManager();
        }
    }

    public void Init(string methodName, string serverVersion)
    {
        // Skips only when both values are non-empty and equal the current ones. Any empty value
        // always rebuilds: calling Init("a", "") twice loads the assembly twice.
        if (!string.IsNullOrEmpty(methodName) && !string.IsNullOrEmpty(serverVersion) && this.methodName == methodName && this.serverVersion == serverVersion)
        {
            return;
        }
        this.methodName = methodName;
        this.serverVersion = serverVersion;
        AppDomain = new ILRuntime.Runtime.Enviorment.AppDomain();
        LoadHotFixAssembly();
        mNetWorkManager.Init(AppDomain, methodName);
    }

    public string GetMethodName()
    {
        return methodName;
    }

    public string GetCodeVersion()
    {
        return serverVersion;
    }

    public NetWorkManager GetNetWrokManager()
    {
        // Returns null until a domain exists, so the network manager is unavailable before Init
        // and after Clear.
        if (AppDomain == null)
        {
            return null;
        }
        return mNetWorkManager;
    }


    public Coroutine DoCoroutine(IEnumerator coroutine)
    {
        return ClientApp.Singleton.StartCoroutine(coroutine);
    }

    public Coroutine DoCoroutine(string coroutine)
    {
        return ClientApp.Singleton.StartCoroutine(coroutine);
    }

    public void StopCoroutine(IEnumerator coroutine)
    {
        ClientApp.Singleton.StopCoroutine(coroutine);
    }

    public void StopCoroutine(Coroutine coroutine)
    {
        ClientApp.Singleton.StopCoroutine(coroutine);
    }

    public void StopCoroutine(string coroutine)
    {
        ClientApp.Singleton.StopCoroutine(coroutine);
    }

    /// <summary>
    /// Resets the name and version, so the next Init reloads even when it gets the same values as
    /// before.
    /// </summary>
    public void Clear()
    {
        if(AppDomain != null)
        {
            AppDomain.DebugService.StopDebugService();
        }
        mNetWorkManager.Clear();
        methodName = string.Empty;
        serverVersion = string.Empty;
        ClearAppDomain();
        GC.Collect();
    }

    public void ClearAppDomain()
    {
        AppDomain = null;
    }

    /// <summary>
    /// Tears the domain down first, then cancels every LeanTween tween and destroys the dispatcher
    /// and ClientApp objects.
    /// </summary>
    public void OnExitMethod()
    {
        Clear();
        LeanTween.cancelAll();
        UnityEngine.Object.Destroy(ClientMessageDisPatcher.Singleton.gameObject);
        UnityEngine.Object.Destroy(ClientApp.Singleton.gameObject);
    }


    /// <summary>
    /// The path matches the one GamePrepare writes:
    /// archive/clientVersion/method/method/serverVersion/method.bytes. The file is decrypted into
    /// memory before loading, and the assembly must be loaded before bindings and adaptors are
    /// registered.
    /// </summary>
    private void LoadHotFixAssembly()
    {
        MemoryStream ms = ILRuntime.Runtime.Enviorment.AppDomain.AesDecrypt(StringUtils.LinkText(PathUtils.CombinePath(PathUtils.ArchivePath, ClientVersion.Singleton.GetClientVersion(), methodName, "method", serverVersion, methodName), ".bytes"), "AES_KEY_PLACEHOLDER", "AES_IV_PLACEHOLDER");
        AppDomain.LoadAssembly(ms);
        InitializeILRuntime();
        OnHotFixLoaded();
    }

    /// <summary>
    /// Redirections are registered before the generated bindings initialise. The bindings class is
    /// found by name through reflection, so if it is absent, type is null and
    /// Activator.CreateInstance throws.
    /// </summary>
    void InitializeILRuntime()
    {
        CLRRedirection();
        var type = System.Reflection.Assembly.GetExecutingAssembly().GetType("ILRuntime.Runtime.Generated.CLRBindings");
        object Instance = Activator.CreateInstance(type);
        type.GetMethod("Initialize").Invoke(Instance, new object[] { AppDomain });
        mMethodAdapter.DelegaterRegister(AppDomain);
        CrossBindingAdaptorRegister();
    }

    private void CrossBindingAdaptorRegister()
    {
        AppDomain.RegisterCrossBindingAdaptor(new HotFixAbsClassAdapter());
        AppDomain.RegisterCrossBindingAdaptor(new CoroutineAdapter());
        AppDomain.RegisterCrossBindingAdaptor(new EqualityComparerAdapter<ILRuntime.Runtime.Intepreter.ILTypeInstance>());
        AppDomain.RegisterCrossBindingAdaptor(new IComparerAdapter<ILRuntime.Runtime.Intepreter.ILTypeInstance>());
        AppDomain.RegisterCrossBindingAdaptor(new IComparableAdapter<ILRuntime.Runtime.Intepreter.ILTypeInstance>());
        mMethodAdapter.CrossBindingAdaptorRegister(AppDomain);
    }

    private void CLRRedirection()
    {
        LitJson.JsonMapper.RegisterILRuntimeCLRRedirection(AppDomain);
        LogUtils.LogCLRRedirection(AppDomain);
    }

    private void OnHotFixLoaded()
    {
        AppDomain.DebugService.StartDebugService(56000);
        LogUtils.Log("Appdomain Loaded!");
    }
}
