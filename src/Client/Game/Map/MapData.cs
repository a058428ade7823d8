/*
 * Holds one map's definition loaded from JSON: ids, size, background and audio, the commands a
 * level offers with their starting values, starting player and NPC parameters, and per-grid object
 * data. Parse reads each field by its JSON key. The commands list is built through
 * CreateTypeBaseData, which picks a concrete command type from configuration.
 */
using Client.Framework;
using Client.Game.Code;
using LitJson;
using System;
using System.Collections.Generic;

namespace Client.Game.Map
{
    public class MapData : MJson
    {
        //地图id.
        public int mapId;

        //版本
        public int version;

        //背景.
        public int backgroud;

        //存在的指令集合.
        public List<TypeBaseData> commands;

        //指令初始值.
        public List<CmdSerializeData> commandInit;

        //玩家数据初始值
        public List<int> paramPlayerInit;

        //Npc数据初始值
        public List<int> paramNpcInit;
        //格子中的数据.
        public List<MapGridData> objects;

        //格子中的数据--拓展.
        public List<MapGridDataEx> objectExs;

        //音效类型.
        public int audio;
        public int height;

        public int width;
        /// <summary>
        /// Parses jd only to read its type, then looks that type up in CmdTypeConfig and returns a
        /// new object that CmdFactory creates from the configured serializeFullName. An unknown
        /// type yields null. The returned object is created by name and is not filled from jd here.
        /// </summary>
        public TypeBaseData CreateTypeBaseData(JsonData jd)
        {
            TypeBaseData typeBaseData = new TypeBaseData();
            typeBaseData.Parse(jd);
            CmdTypeData cmdTypeData = TSingleton<CmdTypeConfig>.Singleton.GetDataByType(typeBaseData.type);
            if (cmdTypeData == null)
            {
                return null;
            }
            return CmdFactory.CreateTypeBase(cmdTypeData.serializeFullName);
        }

        public override void Parse(JsonData jd)
        {
            if (jd == null)
            {
                // A null jd is logged and also skips base.Parse, so every field keeps its previous
                // value.
                LogManager.LogError("MapData parse error. jd is null. ");
                return;
            }
            try
            {
                Parse(jd, "mapId", ref mapId);
                Parse(jd, "version", ref version);
                Parse(jd, "backgroud", ref backgroud);
                Parse(jd, "audio", ref audio);
                Parse(jd, "height", ref height);
                Parse(jd, "width", ref width);
                Parse(jd, "commands", ref commands, CreateTypeBaseData);
                Parse(jd, "commandInit", ref commandInit);
                Parse(jd, "paramPlayerInit", ref paramPlayerInit);
                Parse(jd, "paramNpcInit", ref paramNpcInit);
                Parse(jd, "objects", ref objects);
                Parse(jd, "objectExs", ref objectExs);
            }
            catch (Exception exception)
            {
                // An exception leaves the keys read before it set and the later ones unchanged;
                // base.Parse still runs afterwards.
                LogManager.LogException(exception);
            }

            base.Parse(jd);
        }

    }
}
