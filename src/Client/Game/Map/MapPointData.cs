/*
 * Integer map coordinate with JSON and comma-text parsing, copying, equality on x and y, and
 * conversion to a Unity vector. ToString writes the x,y,z text that Parse(string) reads back.
 */
using System;
using UnityEngine;
using Client.Framework;

namespace Client.Game.Map
{
    public class MapPointData : MJson
    {
        public int x;
        public int y;
        public int z;

        public MapPointData()
        {
            this.x = this.y = this.z = 0;
        }

        public MapPointData(int x, int y)
        {
            this.x = x;
            this.y = y;
            this.z = 0;
        }

        public MapPointData Copy()
        {
            // Copies only x and y; the new point's z is 0.
            return new MapPointData(this.x, this.y);
        }

        public void CopyTo(MapPointData data)
        {
            // Overwrites this point with the argument's x, y and z.
            this.x = data.x;
            this.y = data.y;
            this.z = data.z;
        }

        public void CopyTo(int x, int y)
        {
            // Resets z to 0.
            this.x = x;
            this.y = y;
            this.z = 0;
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
                LogManager.LogError("MapPointData parse error. jd is null. ");
                return;
            }

            // Exceptions are logged and base parsing continues, so fields read before the failure
            // keep their new values.
            try
            {
                Parse(jd, "x", ref this.x);
                Parse(jd, "y", ref this.y);
                Parse(jd, "z", ref this.z);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }

        public override void Parse(string text)
        {
            // The base parse runs first, before the empty-text check.
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("MapPointData parse error. text is null. ");
                return;
            }

            try
            {
                // Needs three comma parts: "3,4,5" sets 3, 4 and 5, and a part that is not an
                // integer sets its field to 0. With "3,4", x and y are set, then indexing the
                // missing third part throws; the exception is logged and z keeps its old value.
                var num = text.Split(',');
                int.TryParse(num[0], out this.x);
                int.TryParse(num[1], out this.y);
                int.TryParse(num[2], out this.z);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }

        #endregion

        /// <summary>
        /// 判断坐标是否相等
        /// </summary>
        /// <param name="pointData"></param>
        /// <returns></returns>
        public bool EqualPoint(MapPointData pointData)
        {
            return EqualPoint(pointData.x, pointData.y);
        }

        /// <summary>
        /// 判断坐标是否相等
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool EqualPoint(int x, int y)
        {
            // z is ignored, so points on different layers with the same x and y compare equal.
            return x == this.x && y == this.y;
        }

        /// <summary>
        /// 转换成Unity的向量数据
        /// </summary>
        /// <returns></returns>
        public Vector3 ToVector3()
        {
            return new Vector3(this.x, this.y, this.z);
        }

        public override string ToString()
        {
            // Example: the point (3,4,0) gives "3,4,0".
            return x + "," + y + "," + z;
        }
    }
}
