/*
 * Holds static UI helpers used across the client. They build texture paths under
 * "Prefabs/Textures/" and load sprites from them, fill head images from a URL through a hash-keyed
 * cache in player data, and check balances before spending. They also shorten text by a width
 * count and tint images by level. None of the helpers keep state between calls apart from the two
 * shared effect colours. Most of them return early on a null target.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Client.Resource;
using Client.UI;

namespace Client
{
    #region UITOOLS
    public class UITools : SingletonMono<UITools>
    {
        /// <summary>
        /// Result of CheckEnough: OK when the balance covers the count, LACK otherwise.
        /// </summary>
        public enum RESULT
        {
            OK,
            LACK
        }

        public static bool IsURLHttpsOrHttp(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            // A substring test rather than a prefix test: any string containing "http" anywhere
            // passes.
            if (url.Contains("http") || url.Contains("https"))
            {
                return true;
            }

            return false;
        }

        public static void AddListenerAndVoice(UIButtonExtension uIButton, UnityEngine.Events.UnityAction call)
        {
            if (uIButton == null)
            {
                return;
            }

            // Clearing first makes a repeated call replace the handler instead of adding a second
            // one; a null button is ignored.
            uIButton.onClick.RemoveAllListeners();
            uIButton.onClick.AddListener(call);
        }

        // 分享方法
        public static void ShareByType(SHARETYPE sHARETYPE, string rate = "", string level = "", string reserve = "")
        {
        }

        public static Sprite GetGraDeImageByType(string type)
        {
            // The type is upper-cased before it goes into the name, so "a" loads "ui_grade_A".
            return TSingleton<RTexture>.Singleton.LoadSprite(PathUtils.CombinePath("Prefabs/Textures/", StringUtils.AddText("ui_grade_", type.ToUpperInvariant())));
        }

        // 获取奖励光面图
        public static Sprite GetRewardLightImageByType(REWARDITEMTYPE type)
        {
            // The file name uses the enum's integer value, so a member with value 2 loads
            // "ui_item_rewad_light_2". The two reward helpers below follow the same rule.
            return TSingleton<RTexture>.Singleton.LoadSprite(PathUtils.CombinePath("Prefabs/Textures/", StringUtils.AddText("ui_item_rewad_light_", ((int)type).ToString())));
        }

        // 获取奖励花纹图
        public static Sprite GetRewardImageByType(REWARDITEMTYPE type)
        {
            return TSingleton<RTexture>.Singleton.LoadSprite(PathUtils.CombinePath("Prefabs/Textures/", StringUtils.AddText("ui_item_rewad_sgin_", ((int)type).ToString())));
        }

        public static Sprite GetSystemRewardImageByType(REWARDITEMTYPE type)
        {
            return TSingleton<RTexture>.Singleton.LoadSprite(PathUtils.CombinePath("Prefabs/Textures/", StringUtils.AddText("ui_item_rewad_sys_", ((int)type).ToString())));
        }
        /// <summary>
        /// 根据级别获取勋章图片
        /// </summary>
        public static Sprite GetAbilityIconSpriteByLevel(int abilityLevel)
        {
            //确定等级
            if (abilityLevel <= 0)
            {
                // Levels are clamped to 1–6, so 0 or a negative level loads "UI_medal_1" and 9
                // loads "UI_medal_6".
                abilityLevel = 1;
            }
            else if (abilityLevel >= 6)
            {
                abilityLevel = 6;
            }

            return TSingleton<RTexture>.Singleton.LoadSprite(PathUtils.CombinePath("Prefabs/Textures/", StringUtils.AddText("UI_medal_", abilityLevel.ToString())));
        }

        public static Sprite GetLightAbilityIconByLevel(int abilityLevel)
        {
            //确定等级
            if (abilityLevel <= 0)
            {
                // Uses the same 1–6 clamping as the plain medal, applied to the light variant.
                abilityLevel = 1;
            }
            else if (abilityLevel >= 6)
            {
                abilityLevel = 6;
            }

            return TSingleton<RTexture>.Singleton.LoadSprite(PathUtils.CombinePath("Prefabs/Textures/", StringUtils.AddText("UI_medal_light_", abilityLevel.ToString())));
        }

        // 检查是否满足需求
        public static RESULT CheckEnough(GROWTHTYPE rOWTHTYPE, int count)
        {
            // Each shortfall has its own reaction. Gold shows a toast, lives open the card
            // exchange panel, and learning cards only return LACK. Any other type is never checked
            // and returns OK. A count equal to the balance counts as enough.
            switch (rOWTHTYPE)
            {
                case GROWTHTYPE.GOLDCOINS:

                    if (count > GameData.growthNumData.GoldCoins)
                    {
                        Framework.Toast.Show("图灵币不足，赶紧闯关赚取吧！");
                        return RESULT.LACK;
                    }
                    break;
                case GROWTHTYPE.LIFECOUNT:
                    if (count > GameData.growthNumData.LifeCount)
                    {
                        UIManager.ShowWindow("Prefabs/UI/Main/UICardExchangePanel");
                        return RESULT.LACK;
                    }
                    break;
                case GROWTHTYPE.LEARNINGCARD:
                    if (count > GameData.growthNumData.LearningCard)
                    {
                        return RESULT.LACK;
                    }
                    break;
            }
            return RESULT.OK;
        }

        // 给异形图片赋值
        public static void SetCircleHeadImgByURL(string url, CircleImage circleImage, MonoBehaviour behaviour, string defaultName = "ui_head_icon")
        {
            if (circleImage == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(url))
            {
				// The URL's hash code keys the head-image cache in player data, so a URL already
				// stored is reused without a new load.
				int keyUrl = url.GetHashCode();
                if (GameData.playerInfoData.IsHaveSave(keyUrl))
                {
                    circleImage.sprite = GameData.playerInfoData.GetHeadImage(keyUrl);
                    return;
                }

                // 从网络加载图片
                TSingleton<RTexture>.Singleton.LoadFromUrlOrByBytes(url, null, behaviour, () =>
                {
                    // 加载默认图片
                    circleImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(PathUtils.CombinePath("Prefabs/Textures/", defaultName));
                }, () =>
                {
                    // 取存储头像
                    circleImage.sprite = GameData.playerInfoData.GetHeadImage(keyUrl);
                });
            }
        }

        // 头像处理
        public static void SetHeadImgByURL(string url, Image rawImage, MonoBehaviour behaviour, Image defaultImg = null, string defaultName = "ui_head_icon")
        {
            if (rawImage == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(url))
            {
				// Same cache lookup as the circle version. This version also shows the image and
				// hides the optional placeholder when the stored head image is used.
				int key = url.GetHashCode();
                if (GameData.playerInfoData.IsHaveSave(key))
                {
                    rawImage.sprite = GameData.playerInfoData.GetHeadImage(key);
                    ToolsFunctions.SetActive(rawImage.gameObject, true);
                    if (defaultImg != null)
                    {
                        ToolsFunctions.SetActive(defaultImg.gameObject, false);
                    }
                    return;
                }

                // 从网络加载图片
                TSingleton<RTexture>.Singleton.LoadFromUrlOrByBytes(url, rawImage, behaviour,() =>
                {
                    // 加载默认图片
                    rawImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(PathUtils.CombinePath("Prefabs/Textures/", defaultName));
                    ToolsFunctions.SetActive(rawImage.gameObject, true);
                    if (defaultImg != null)
                    {
                        // On the default-image path the placeholder stays visible next to the
                        // default sprite. The stored-image path below hides it.
                        ToolsFunctions.SetActive(defaultImg.gameObject, true);
                    }
                }, () =>
                {
                    // 取存储头像
                    rawImage.sprite = GameData.playerInfoData.GetHeadImage(key);
                    ToolsFunctions.SetActive(rawImage.gameObject, true);
                    if (defaultImg != null)
                    {
                        ToolsFunctions.SetActive(defaultImg.gameObject, false);
                    }
                });
            }
            else
            {
                // 加载默认图片
                rawImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite(PathUtils.CombinePath("Prefabs/Textures/", defaultName));
                // An empty or null URL goes straight to the default sprite without any cache
                // lookup or load.
                ToolsFunctions.SetActive(rawImage.gameObject, true);
            }
        }

        // 截取任意长度为单位字符串(length要截取的长度,为中文时*2)
        public static string CutUotStr(string Str, int length)
        {
            if (Str == null)
            {
                return null;
            }

            // 获取字符串
            string convertedStr = Str;
            // 判断长度是否满足要求
            var convert = convertedStr;
            // Strings no longer than length are returned untouched. Longer ones are measured in
            // width units.
            if (convert.Length > length)
            {
                // 进行转换
                char[] chararry = convert.ToCharArray();
                // 记录长度
                int zcount = 0;
                for (int i = 0; i < chararry.Length; i++)
                {
                    // Characters in this CJK range count two units and all others one. Truncation
                    // starts once the total passes length × 2.
                    if (chararry[i] >= 0x4e00 && chararry[i] <= 0x9fbb)
                    {
                        zcount += 2;
                    }
                    else
                    {
                        zcount += 1;
                    }

                    // 判断是否满足要求
                    if (zcount > length * 2)
                    {
                        // Example: "abcdefgh" with length 3 passes 6 units at index 6 and becomes
                        // "abcdef...". "abcde" with length 3 never passes 6 and comes back whole.
                        convert = convert.Substring(0, i) + "...";
                        break;
                    }
                }
            }
            return convert;
        }

        // 根据等级设置图片颜色
        public static void SetImgColor(Image image, int level)
        {
            if (image == null)
            {
                return;
            }

            // White is the starting colour. Levels outside 1–9 keep it.
            Color tintColor = new Color(1f, 1f, 1f);
            switch (level)
            {
                case 1:
                    ColorUtility.TryParseHtmlString("#FFBD39", out tintColor);
                    break;
                case 2:
                    ColorUtility.TryParseHtmlString("#ff8c1b", out tintColor);
                    break;
                case 3:
                    ColorUtility.TryParseHtmlString("#F56025", out tintColor);
                    break;
                case 4:
                    ColorUtility.TryParseHtmlString("#ff7a96", out tintColor);
                    break;
                case 5:
                    ColorUtility.TryParseHtmlString("#df4fda", out tintColor);
                    break;
                case 6:
                    ColorUtility.TryParseHtmlString("#934dc4", out tintColor);
                    break;
                case 7:
                    ColorUtility.TryParseHtmlString("#5287ff", out tintColor);
                    break;
                case 8:
                    ColorUtility.TryParseHtmlString("#50dcff", out tintColor);
                    break;
                case 9:
                    ColorUtility.TryParseHtmlString("#37d33e", out tintColor);
                    break;
                default:
                    image.color = tintColor;
                    return;
            }
            image.color = tintColor;
        }

        /// <summary>
        /// Shared, writable colours built from 0–255 channel values scaled to Unity's 0–1 range.
        /// </summary>
        public static Color redEffectColor = new Color(224 / 255f, 65 / 255f, 108 / 255f);

        public static Color greenEffectColor = new Color(51 / 255f, 159 / 255f, 40 / 255f);
    }
    #endregion
}
