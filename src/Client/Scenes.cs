using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;
using UnityEngine;
using System;
using Client.Game;

namespace Client
{
    public class BeginScene : SceneInterface
    {
        private int[] m_Param;

        public void SetParam(int[] param)
        {
            m_Param = param;
        }

        public int[] GetParam()
        {
            return m_Param;
        }

        public void Tick(long deltaTimeInMillisecond)
    	{  
    	}

        public void PreLoadObj(Action completeAction)
        {
            Camera.main.depth = -1;
            LoadDynamicObject(completeAction);
        }
        private void LoadDynamicObject(Action completeAction)
        {
            HashSet < BundleType > hashSet = new HashSet<BundleType>();
            hashSet.Add(BundleType.loginaudio);
            hashSet.Add(BundleType.uiaudio);
            SingletonMono<ResourceLoader>.Singleton.LoadDynamicBundles(hashSet, () => { LoaderManager.Singleton.StartCoroutine(LoadObject(completeAction)); });
        }
        private IEnumerator LoadObject(Action completeAction)
        {
            yield return new WaitForSeconds(0.01f);//just for scene fade in
            if (completeAction != null)
                completeAction();
        }
        public void PreLoadUI(Action completeAction)
        {
            if (completeAction != null)
                completeAction();
        }

        public void LoadEnd()
        {
        }

        public void Clear()
        {
        }
    }

    public class CodingScene : SceneInterface
    {
        private int[] m_Param;

        public void SetParam(int[] param)
        {
            m_Param = param;
        }

        public int[] GetParam()
        {
            return m_Param;
        }

        public void Tick(long deltaTimeInMillisecond)
        {
        }

        //加载未在地图配置中的动态物体
        public void PreLoadObj(Action completeAction)
        {
            MapMgr.Singleton.section = m_Param[0];
            MapMgr.Singleton.level = m_Param[1];
            LoadObject(MapMgr.Singleton.section, MapMgr.Singleton.level, completeAction);
        }

        private void LoadObject(int section, int level, Action completeAction)
        {
            //获取有动态物体的模块
            List<StoryAnimData> dataBySectionAndLevel = StoryAnimConfig.Singleton.GetDataBySectionAndLevel(section, level);
            //计算需要加载的章节间动态物体Bundle组
            HashSet<BundleType> _bundleList = new HashSet<BundleType>();
#if !UNITY_EDITOR
            _bundleList.Add(BundleType.bdynamic);
#endif
            foreach (StoryAnimData data in dataBySectionAndLevel)
            {
                if (data.type == 1)
                {
                    _bundleList.Add(BundleType.anim_begin);
                }
                else if (data.type == 2)
                {
                    _bundleList.Add(BundleType.anim_end);
                }
            }

            Action loadingEndAction = () =>
            {
                //GameMap Model
                HashSet<BundleType> hashSet = new HashSet<BundleType>();
                hashSet.Add(BundleType.model);
                SingletonMono<ResourceLoader>.Singleton.LoadStaticBundles(hashSet, () =>
                 {
                     LoaderManager.Singleton.StartCoroutine(LoadObject(completeAction));
                 });
            };

            Action ActionLoadAnim = () =>
            {
                //GameMap level audio and section anim
                HashSet<BundleType> hashSet = new HashSet<BundleType>
                {
                    BundleType.gameaudio,
                    (BundleType) (10 + section)
                };

                SingletonMono<ResourceLoader>.Singleton.LoadStaticBundles(hashSet, loadingEndAction);
            };

            SingletonMono<ResourceLoader>.Singleton.LoadDynamicBundlesBySection(_bundleList, section, ActionLoadAnim);
        }
        private IEnumerator LoadObject(Action completeAction)
        {
            /*         Load Object Configs         */
            yield return 1;
            GuideConfig.Singleton.LoadConfig();

            yield return 1;
            MapMgr.Singleton.LoadMapData();

            yield return 1;
            MapMgr.Singleton.LoadMapBg();

            yield return 1;
            MapMgr.Singleton.InitMapGrid();

            yield return 1;
            MapMgr.Singleton.LoadMapObjects();

            yield return 1;
            MapMgr.Singleton.OnMapLoadEnd();

            /*         Load Play Animation         */
            yield return new WaitForSeconds(0.4f);//just for scene fade in
            if (completeAction != null)
                completeAction();
        }
        public void PreLoadUI(Action completeAction)
        {
            Client.UI.UIManager.ShowWindow("Prefabs/UI/Game/UICodingWindow");

            if (completeAction != null)
                completeAction();
        }
        public void LoadEnd()
        {
            Client.UI.UIManager.HideWindow("Prefabs/UI/Game/UICodingWindow");
            GameControl.Start();
        }

        public void Clear()
        {
            ExecutionMgr.Singleton.Clear();
            MapHelper.Clear();
        }
    }
}
