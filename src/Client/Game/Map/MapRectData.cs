/*
 * Rectangle of grid cells anchored at the point's x and y with integer width and height. It adds
 * containment tests and conversions between cell coordinates and a centered Unity position.
 */
using System;
using UnityEngine;

namespace Client.Game.Map
{
    public class MapRectData : MapPointData
    {
        public int width;
        public int height;

        public MapRectData()
        {
            // A default rectangle covers one cell.
            this.width = this.height = 1;
        }

        public MapRectData(int x, int y, int width, int height) : base(x, y)
        {
            this.width = width;
            this.height = height;
        }

        public new MapRectData Copy()
        {
            // Hides MapPointData.Copy and, like it, drops z; a call through a MapPointData
            // reference still returns only a point.
            return new MapRectData(this.x, this.y, this.width, this.height);
        }

        public void CopyTo(MapRectData mapRectData)
        {
            // Pulls the point fields, then the size, from the argument.
            base.CopyTo(mapRectData);
            this.width = mapRectData.width;
            this.height = mapRectData.height;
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

            try
            {
                Parse(jd, "width", ref this.width);
                Parse(jd, "height", ref this.height);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }

        #endregion

        /// <summary>
        /// 判断格子区域是否包含(x,y)坐标
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool ContainPoint(int x, int y)
        {
            // Half-open ranges: with x=2 and width=3, columns 2, 3 and 4 match and 5 does not.
            return (x >= this.x && x < this.x + width &&
                    y >= this.y && y < this.y + height);
        }

        /// <summary>
        /// 判断格子区域是否包含指定格子区域
        /// </summary>
        /// <param name="rectData"></param>
        /// <returns></returns>
        public bool ContainRect(MapRectData rectData)
        {
            // Edges may touch. Inside a rect at x=0 with width 4, a rect at x=1 with width 3 fits
            // since 1+3 <= 4, but width 4 does not. The height test is the same check written with
            // a negation.
            return (rectData.x >= this.x && rectData.x + rectData.width <= this.x + this.width
                    && rectData.y >= this.y && !(rectData.height + rectData.y > this.y + this.height));
        }

        public virtual Vector3 GetPosition()
        {
            // Center of the covered area; x=2 with width 3 gives 3.5.
            return new Vector3(this.x + this.width * 0.5f, this.y + this.height * 0.5f, this.z);
        }

        public virtual void SetPosition(Vector3 pos)
        {
            // Inverse of GetPosition with truncation toward zero: pos.x=3.5 with width 3 gives 2;
            // z is not set.
            this.x = (int)(pos.x - this.width * 0.5f);
            this.y = (int)(pos.y - this.height * 0.5f);
        }

        public virtual Vector2 ToSize()
        {
            return new Vector2(this.width, this.height);
        }

        public Vector4 ToVector4()
        {
            return new Vector4(this.x, this.y, this.width, this.height);
        }
    }
}
