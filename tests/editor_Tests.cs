using System;
using System.IO;
using Client;
using Client.Game.Map;
using LitJson;
using MapEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The map editor (src/MapEditor) in its own scene, laid as stubs/Player lays it: the level a designer makes is
    // saved as map JSON that the game reads with MapData.
    public class EditorTests : IDisposable
    {
        readonly GameObject[] m_Roots;
        readonly string m_File = Path.Combine(TestSetup.PersistentPath, "_MapEditor", "editor-test.Json");

        public EditorTests()
        {
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>().orthographic = true;
            camera.transform.position = new Vector3(0, 0, -10);
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
            var container = new GameObject("MapContainer");
            var mapContainer = container.AddComponent<MapContainer>();
            mapContainer.friendIdPrefab = Resources.Load<GameObject>("Prefabs/MapEditor/FriendId");
            mapContainer.outlineMaterials = new[] { new Material(Shader.Find("Sprites/Default")), new Material(Shader.Find("Custom/OutLine")) };
            var eventSystem = new GameObject("EventSystem", typeof(EventSystem));
            var entrance = new GameObject("MainEntrance", typeof(MainEntrance));
            m_Roots = new[] { entrance, eventSystem, container, canvas, camera };
            Directory.CreateDirectory(Path.GetDirectoryName(m_File));
        }

        public void Dispose()
        {
            TSingleton<MEDataMgr>.Singleton.ClearMap();
            foreach (var root in m_Roots) UnityEngine.Object.DestroyImmediate(root);
        }

        [Fact]
        public void ANewMapWithAPlayerAndATerminalIsSavedAsALevelTheGameReads()
        {
            MEDataMgr dataMgr = TSingleton<MEDataMgr>.Singleton;
            dataMgr.InitMap();
            dataMgr.CreateMapElement(TSingleton<ActorConfig>.Singleton.GetAvtarInfo(10001));
            dataMgr.CreateMapElement(TSingleton<ActorConfig>.Singleton.GetAvtarInfo(MEConfig.ID_TERMINAL_POINT));
            dataMgr.File_SaveAs(m_File);

            var saved = new MapData();
            saved.Parse(JsonMapper.ToObject(File.ReadAllText(m_File)));
            Assert.Equal(11, saved.width);
            Assert.Equal(13, saved.height);
            Assert.Equal(51000, saved.backgroud);
            MapGridData player = saved.objects.Find(o => o.objectId == 10001);
            MapGridData terminal = saved.objects.Find(o => o.objectId == MEConfig.ID_TERMINAL_POINT);
            Assert.Equal(5, player.x);
            Assert.Equal(5, player.y);
            Assert.Equal(10001, terminal.target);
        }
    }
}
