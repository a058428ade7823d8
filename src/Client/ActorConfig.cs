using System;
using System.Collections.Generic;
using System.Security;

namespace Client
{
    /// <summary>
    /// 角色配置，actor.xml
    /// The actor table: every object a level or the map editor can place, keyed by its object id.
    /// MapMgr creates the actor class named by className through reflection and instantiates the
    /// resLink prefab for it.
    /// </summary>
    public class ActorConfig : BaseConfig<ActorConfig, ActorConfig.ActorInfo>
    {
        /// <summary>
        /// 物体类型, the values of ActorInfo.type (the same as Game.ActorType)
        /// </summary>
        public enum ObjectType
        {
            Player = 1,
            Npc = 2,
            Normal = 3
        }

        /// <summary>
        /// 角色配置数据
        /// </summary>
        public class ActorInfo : BaseConfigData
        {
            /// <summary>
            /// ObjectType
            /// </summary>
            public int type;
            /// <summary>
            /// 角色类的全名，如 Client.Game.Role.PlayerBooker; empty for a background
            /// </summary>
            public string className = string.Empty;
            /// <summary>
            /// 预制体路径
            /// </summary>
            public string resLink = string.Empty;
            /// <summary>
            /// 其他状态的图片路径, null when the row has none
            /// </summary>
            public string[] secResLink;
            /// <summary>
            /// 头像路径
            /// </summary>
            public string headImage = string.Empty;
            /// <summary>
            /// 平铺到整个格子区域
            /// </summary>
            public bool isTile;
            /// <summary>
            /// 参与格子的障碍判定
            /// </summary>
            public bool isObstacle;
            public int blood;

            public ActorInfo()
            {
            }

            /// <summary>
            /// 拷贝构造; secResLink is copied too, so the copy can change it without touching the
            /// table.
            /// </summary>
            public ActorInfo(ActorInfo info)
            {
                this.id = info.id;
                this.type = info.type;
                this.className = info.className;
                this.resLink = info.resLink;
                this.secResLink = info.secResLink == null ? null : (string[])info.secResLink.Clone();
                this.headImage = info.headImage;
                this.isTile = info.isTile;
                this.isObstacle = info.isObstacle;
                this.blood = info.blood;
            }
        }

        private ActorConfig() : base()
        {
        }

        protected override string m_ConfigName
        {
            get
            {
                return "actor.xml";
            }
        }

        /// <summary>
        /// 所有配置，以id为键
        /// </summary>
        public Dictionary<int, ActorInfo> Table
        {
            get
            {
                return m_Table;
            }
        }

        protected override void OnLoad(ActorInfo data, SecurityElement node)
        {
            Parse(node, "type", ref data.type);
            Parse(node, "className", ref data.className);
            Parse(node, "resLink", ref data.resLink);
            Parse(node, "headImage", ref data.headImage);
            Parse(node, "isTile", ref data.isTile);
            Parse(node, "isObstacle", ref data.isObstacle);
            Parse(node, "blood", ref data.blood);

            // A comma separated list of paths, e.g. "Prefabs/LevelMap/Texture/box_drop".
            string secResLink = null;
            Parse(node, "secResLink", ref secResLink);
            if (!string.IsNullOrEmpty(secResLink))
            {
                data.secResLink = secResLink.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        /// <summary>
        /// 获取角色配置, null when no row has this id
        /// </summary>
        public ActorInfo GetAvtarInfo(int configId)
        {
            return GetData(configId);
        }
    }
}
