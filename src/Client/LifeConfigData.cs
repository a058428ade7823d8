/*
 * Builds a fixed table of life-reward task definitions and serves it through one lazily created
 * shared instance. The private constructor runs Init, which calls InitTaskData to clear and refill
 * both collections with five hard-coded TaskItemData entries, each keyed by its TASKTYPE. Callers
 * read entries with GetTaskDateByType or the public fields. Calling Init again rebuilds fresh
 * objects, so references taken earlier no longer match the stored ones.
 */
using System.Collections.Generic;

namespace Client
{
    public class LifeConfigData
    {
        #region 字段
        private static LifeConfigData _Instance;//单例
        
        /// <summary>
        /// InitTaskData puts only the BINDING entry in this list, while the dictionary holds all
        /// five.
        /// </summary>
        public List<TaskItemData> taskDataList;//任务item

        /// <summary>
        /// Created here before the constructor runs, so the first InitTaskData finds it non-null;
        /// the null check there covers later reassignment of this public field.
        /// </summary>
        public Dictionary<TASKTYPE, TaskItemData> taskDataDic = 
            new Dictionary<TASKTYPE, TaskItemData>();//任务item 字典

        #endregion



        #region 构造器


        private LifeConfigData() {
            Init();
        }

        /// <summary>
        /// The instance is created on the first read and reused afterwards; there is no lock around
        /// the null check.
        /// </summary>
        public static LifeConfigData Instance {
            get {
                if (_Instance == null) {
                    _Instance = new LifeConfigData();
                }
                return _Instance;
            }
        }
        public void Init() {

            InitTaskData();
        }

        /// <summary>
        /// Returns null for a TASKTYPE with no entry, so callers must check the result before use.
        /// </summary>
        public TaskItemData GetTaskDateByType(TASKTYPE aSKTYPE)
        {
            if (taskDataDic.ContainsKey(aSKTYPE))
            {
                return taskDataDic[aSKTYPE];
            }
            return null;
        }

        public void InitTaskData()
        {
            if (taskDataList == null) {
                taskDataList = new List<TaskItemData>();
            }
            // Clearing both collections before adding lets InitTaskData run again without
            // Dictionary.Add throwing on keys that are already present.
            taskDataList.Clear();
            if (taskDataDic == null)
            {
                taskDataDic = new Dictionary<TASKTYPE, TaskItemData>();
            }
            taskDataDic.Clear();

            //购买--兑换生命值
            TaskItemData buyLife = new TaskItemData();
            buyLife.taskType = TASKTYPE.BUY;
            buyLife.taskName = "兑换生命值";
            buyLife.taskDes = "使用学习卡立即兑换生命值";
            // rewardHeart is 0 here, compared with 2, 1, 5 and 10 for the other four tasks.
            buyLife.rewardHeart = 0;
            buyLife.isProgress = false;
            buyLife.progress = 0;
            buyLife.noText = "";
            buyLife.haveedText = "";
            buyLife.nameSpriteBtn = "MoreHp_btnbuy";
            buyLife.buyItem = new BuyItem();
            taskDataDic.Add(TASKTYPE.BUY, buyLife);


            //评论
            TaskItemData evaluate = new TaskItemData();
            evaluate.taskType = TASKTYPE.EVALUATE;
            evaluate.taskName = "评价一下";
            evaluate.taskDes = "评论领取生命值,每个版本限一次";
            evaluate.rewardHeart = 2;
            evaluate.isProgress = true;
            evaluate.progress = 0;
            evaluate.noText = "已评价";
            evaluate.haveedText = "已评价";
            evaluate.nameSpriteBtn = "MoreHp_btnbuy";
            evaluate.buyItem = new BuyItem();
            taskDataDic.Add(TASKTYPE.EVALUATE, evaluate);
            
            //分享
            TaskItemData share = new TaskItemData();
            share.taskType = TASKTYPE.SHARE;
            share.taskName = "每日分享";
            share.taskDes = "分享领取生命值，每日限一次";
            share.rewardHeart = 1;
            share.isProgress = true;
            share.progress = 0;
            share.noText = "未分享";
            share.haveedText = "已领取";
            // No buyItem is set for this entry or the two below, so it keeps whatever TaskItemData
            // gives by default.
            share.nameSpriteBtn = "MoreHp_nohavaget";

            taskDataDic.Add(TASKTYPE.SHARE, share);

            //绑定邀请人
            TaskItemData invite = new TaskItemData();
            invite.taskType = TASKTYPE.INVITE;
            invite.taskName = "邀请成功";
            invite.taskDes = "邀请好友绑定你的邀请码";
            invite.rewardHeart = 5;
            invite.isProgress = true;
            invite.progress = 0;
            invite.noText = "无绑定";
            invite.haveedText = "已兑换";
            invite.nameSpriteBtn = "MoreHp_exchangebtn";
            taskDataDic.Add(TASKTYPE.INVITE, invite);


            //被邀请人
            TaskItemData binding = new TaskItemData();
            binding.taskType = TASKTYPE.BINDING;
            binding.taskName = "绑定邀请人";
            binding.taskDes = "填入邀请人分享的邀请码";
            binding.rewardHeart = 10;
            binding.isProgress = false;
            binding.progress = 0;
            binding.noText = "未绑定";
            binding.haveedText = "已绑定";
            binding.nameSpriteBtn = "MoreHp_bindingbtn";
            taskDataList.Add(binding);
            taskDataDic.Add(TASKTYPE.BINDING, binding);
        }

        #endregion
    }



}
