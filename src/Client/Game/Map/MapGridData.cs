/*
 * Map cell record that extends the rectangle with draw order, direction, object id, friend, target
 * and status. New instances mark every one of these except orderLayer as unset with -1. Parse
 * reads these fields and then chains to the rectangle and point parsers, and CopyTo pulls the same
 * fields from another cell.
 */
using System;
using UnityEngine;

namespace Client.Game.Map
{
    public class MapGridData : MapRectData
    {
        /// <summary>
        /// 前视图的绘制顺序(越大越靠前)
        /// </summary>
        public int orderLayer;
        /// <summary>
        /// 这个节点的朝向，有向(0:左;1:上;2:右;3:下;);无向(0:左;1:右;);
        /// </summary>
        public int direct;
        /// <summary>
        /// 物体id
        /// </summary>
        public int objectId;
        /// <summary>
        /// 友方
        /// </summary>
        public int friend;
        /// <summary>
        /// 目标
        /// </summary>
        public int target;
        /// <summary>
        /// 事物状态，比如鱼钩有未发射，发射，收起等状态
        /// </summary>
        public int status;

        public MapGridData()
        {
            this.orderLayer = 0;
            // -1 lies outside the direction values listed above, so an unset direction cannot be
            // mistaken for left.
            this.direct = -1;
            this.objectId = -1;
            this.friend = -1;
            this.target = -1;
            this.status = -1;
        }

        public virtual void CopyTo(MapGridData mapGridData)
        {
            // Copies from the argument into this instance, base fields first; afterwards both
            // objects hold equal values.
            base.CopyTo(mapGridData);
            this.orderLayer = mapGridData.orderLayer;
            this.direct = mapGridData.direct;
            this.objectId = mapGridData.objectId;
            this.friend = mapGridData.friend;
            this.target = mapGridData.target;
            this.status = mapGridData.status;
        }

        #region 序列化

        /// <summary>
        /// 解析、反序列化数据
        /// </summary>
        /// <param name="jd"></param>
        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null)
            {
                LogManager.LogError("MapGridData parse error. jd is null. ");
                return;
            }

            // If a read throws, later fields keep their previous values, the exception is logged,
            // and the base fields are still parsed.
            try
            {
                Parse(jd, "orderLayer", ref this.orderLayer);
                Parse(jd, "direct", ref this.direct);
                Parse(jd, "objectId", ref this.objectId);
                Parse(jd, "friend", ref this.friend);
                Parse(jd, "target", ref this.target);
                Parse(jd, "status", ref this.status);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }

        #endregion
    }
}
