/*
 * Map cell with fractional offsets that shift the reported center and enlarge the reported size.
 * GetPosition and SetPosition apply the offset in opposite directions, so reading a position and
 * writing it back gives the same cell.
 */
using System;
using UnityEngine;

namespace Client.Game.Map
{
    public class MapGridDataEx : MapGridData
    {
        public double offset_x;
        public double offset_y;
        public double offset_w;
        public double offset_h;

        public MapGridDataEx()
        {
            this.offset_x = 0;
            this.offset_y = 0;
            this.offset_w = 0;
            this.offset_h = 0;
        }

        /// <summary>
        /// An overload, not an override: a call through a MapGridData-typed reference uses the base
        /// CopyTo and skips the offsets.
        /// </summary>
        public void CopyTo(MapGridDataEx mapGridDataEx)
        {
            base.CopyTo(mapGridDataEx);
            this.offset_x = mapGridDataEx.offset_x;
            this.offset_y = mapGridDataEx.offset_y;
            this.offset_w = mapGridDataEx.offset_w;
            this.offset_h = mapGridDataEx.offset_h;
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

            try
            {
                Parse(jd, "offset_x", ref this.offset_x);
                Parse(jd, "offset_y", ref this.offset_y);
                Parse(jd, "offset_w", ref this.offset_w);
                Parse(jd, "offset_h", ref this.offset_h);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }

        #endregion

        public override Vector3 GetPosition()
        {
            // Example: x=2, width=3, offset_x=0.5 gives 2 + 1.5 - 0.5 = 3.0.
            return new Vector3(this.x + this.width * 0.5f - (float)this.offset_x, this.y + this.height * 0.5f - (float)this.offset_y, this.z);
        }

        public override void SetPosition(Vector3 pos)
        {
            // Inverse of GetPosition with truncation toward zero: pos.x=3.0 gives (int)(3.0 - 1.5
            // + 0.5) = 2, and 3.9 also gives 2; z is left unchanged.
            this.x = (int)(pos.x - this.width * 0.5f + (float)this.offset_x);
            this.y = (int)(pos.y - this.height * 0.5f + (float)this.offset_y);
        }

        public override Vector2 ToSize()
        {
            // Offsets add to the size; for example, width 3 with offset_w 0.5 gives 3.5.
            return new Vector2(this.width + (float)this.offset_w, this.height + (float)this.offset_h);
        }
    }
}
