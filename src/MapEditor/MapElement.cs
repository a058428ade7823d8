/*
 * Binds one scene object to its map record (a MapGridData or MapGridDataEx) and its ActorInfo, and
 * keeps the visuals in step with the record. Init applies the record once: parent and position,
 * facing, sprite size in cells, fallback sprites for triggers and deck routes, a BoxCollider, the
 * friend label and animation status. Each setter writes one field into the record and then pushes
 * it to the transform, renderers, collider or animation components. SetEx swaps the record between
 * the plain and extended types in MEDataMgr's map data. RestrictPos snaps the object into the map
 * grid after a drag, and Delete removes both record and object.
 */
using Client;
using static Client.ActorConfig;
using Client.Game;
using Client.Game.Vision;
using Client.Game.Map;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MapEditor
{
    public class MapElement : MonoBehaviour
    {
        /// <summary>
        /// Button indices as passed to Input.GetMouseButtonDown and GetMouseButtonUp; MapContainer
        /// uses them too.
        /// </summary>
        public const int MOUSE_BUTTON_LEFT = 0;
        public const int MOUSE_BUTTON_RIGHT = 1;
        /// <summary>
        /// Friend value for which ShowFriendId hides the label.
        /// </summary>
        const int DEFAULT_FRIEND = -1;

        Material[] m_Materials;
        Sprite m_TriggerSprite;
        Sprite m_RouteSprite;

        MapGridData m_MapGridData;

        public MapGridData mapGridData { get { return m_MapGridData; } }

        ActorInfo m_ActorInfo;

        public ActorInfo actorInfo { get { return m_ActorInfo; } }

        ElementCreateMode m_CreateMode;

        /// <summary>
        /// Must run before any setter, since every setter dereferences m_MapGridData and several
        /// read m_ActorInfo.
        /// </summary>
        public void Init(MapGridData mapGridData, ActorInfo info, Transform parent, Material[] materials, Sprite triggerSprite, Sprite routeSprite, ElementCreateMode createMode)
        {
            m_MapGridData = mapGridData;
            // The record's objectId is overwritten with the actor id, so the grid data names the
            // actor it was created from.
            m_MapGridData.objectId = info.id;
            m_ActorInfo = info;
            m_Materials = materials;
            m_TriggerSprite = triggerSprite;
            m_RouteSprite = routeSprite;
            m_CreateMode = createMode;

            transform.parent = parent;
            transform.localPosition = m_MapGridData.GetPosition();

            // Players take facing and status through VisionPlayer.Init, which needs that component
            // on this object. NPCs rotate through VisionNpcMonster, and anything else rotates its
            // child named model or, without one, itself.
            if (m_ActorInfo.type == (int)ObjectType.Player)
                this.GetComponent<VisionPlayer>().Init(m_MapGridData.direct, m_MapGridData.status, m_MapGridData.objectId);
            else 
            {
                VisionNpcMonster vnm = transform.GetComponent<VisionNpcMonster>();
                if(vnm != null)
                {
                    //  NPC仅可设置上下左右朝向
                    vnm.Rotate(m_MapGridData.direct, true);
                }
                else
                {
                    Transform model = transform.Find("model");
                    if (model != null)
                    {
                        model.localRotation = MapHelper.RotateObject(m_MapGridData.direct);
                    }
                    else
                        transform.localRotation = MapHelper.RotateObject(m_MapGridData.direct);
                }           
            }

            SpriteRenderer sprite = GetComponent<SpriteRenderer>();
            if (sprite != null)
            {
                // Tiled sprites keep unit scale and are sized in cells. A newly clicked element
                // takes the sprite's pixel size divided by PixelScale, truncated: a 128 x 64 rect
                // with PixelScale 64 gives 2 x 1 cells. Other create modes restore the stored
                // width and height.
                if (m_ActorInfo.isTile)
                {
                    sprite.drawMode = SpriteDrawMode.Tiled;
                    transform.localScale = Vector3.one;

                    if (m_CreateMode == ElementCreateMode.Click)
                    {
                        int pixelScale = TSingleton<MEDataMgr>.Singleton.PixelScale;
                        int defaultWidth = (int)(sprite.sprite.rect.size.x / pixelScale);
                        int defaultHeight = (int)(sprite.sprite.rect.size.y / pixelScale);

                        SetWidth(defaultWidth);
                        SetHeight(defaultHeight);
                    }
                    else
                    {
                        SetWidth(mapGridData.width);
                        SetHeight(mapGridData.height);
                    }              

                }

                else
                {
                    // Non-tiled sprites always use the sprite's own size in cells, replacing any
                    // stored width and height; with PixelScale 64 a 100-pixel side truncates to 1.
                    int pixelScale = TSingleton<MEDataMgr>.Singleton.PixelScale;
                    int defaultWidth = (int)(sprite.sprite.rect.size.x / pixelScale);
                    int defaultHeight = (int)(sprite.sprite.rect.size.y / pixelScale);

                    SetWidth(defaultWidth);
                    SetHeight(defaultHeight);
                }
                    

                sprite.sortingOrder = m_MapGridData.orderLayer;

                // Guide routes are forced to 1 x 1 cells, white and order layer 10 whatever the
                // stored values. The renderer fetched here is the same one held in sprite.
                if (MEDataMgr.IsGuideRoute(m_ActorInfo.id))
                {
                    //  指导线
                    SpriteRenderer line = this.gameObject.GetComponent<SpriteRenderer>();
                    line.color = Color.white;
                    this.SetWidth(1);
                    this.SetHeight(1);
                    this.SetOrderLayer(10);
                    line.sortingOrder = m_MapGridData.orderLayer;

                    Transform route = transform.Find("route");
                    if (route != null)
                        route.GetComponent<SpriteRenderer>().color = Color.white;
                }
            }
            else if (MEDataMgr.IsTrigger(m_ActorInfo.id) && this.GetComponentInChildren<Animator>() == null)
            {
                //  触发器（非预设体）
                SpriteRenderer spriteRenderer = this.gameObject.AddComponent<SpriteRenderer>();
                // A trigger with no SpriteRenderer and no Animator in its children gets a renderer
                // with the trigger sprite. It is added before SetWidth and SetHeight, so those
                // calls size the new renderer; deck builders are tinted red.
                spriteRenderer.sprite = m_TriggerSprite;
                this.SetWidth(1);
                this.SetHeight(1);
                this.SetOrderLayer(10);
                spriteRenderer.sortingOrder = m_MapGridData.orderLayer;

                if(MEDataMgr.IsDeckBuilder(m_ActorInfo.id))
                    spriteRenderer.color = Color.red;
            }
            else if(MEDataMgr.IsDeckRoute(m_ActorInfo.id))
            {
                // Deck routes without a SpriteRenderer get the route sprite, forced to 1 x 1 cells
                // and order layer 10 like triggers.
                SpriteRenderer spriteRenderer = this.gameObject.AddComponent<SpriteRenderer>();
                spriteRenderer.sprite = m_RouteSprite;
                this.SetWidth(1);
                this.SetHeight(1);
                this.SetOrderLayer(10);
                spriteRenderer.sortingOrder = m_MapGridData.orderLayer;
            }

            // The collider is added only after all sizing, so the SetWidth and SetHeight calls
            // above found none and its size is set here from the final grid size.
            BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
            if (boxCollider != null)
            {
                boxCollider.size = m_MapGridData.ToSize();
            }

            this.ShowFriendId(m_MapGridData.friend);

            // Only players and objects with VisionNpcMonster have an animation status to apply.
            if (m_ActorInfo.type == (int)ObjectType.Player || this.GetComponent<VisionNpcMonster>() != null)
                SetStatus(m_MapGridData.status);


        }
        /// <summary>
        /// 兼容编辑状态下对象死亡、影子偏移判断处理。
        /// 使其模型不超出当前行、列的边界。
        /// </summary>
        public void RestrictPos()
        {
            Vector3 transPos = this.transform.localPosition;

            MapData mapData = TSingleton<MEDataMgr>.Singleton.mapData;

            // The centre is turned into the lower-left cell: an element 2 cells wide centred at x
            // 3.4 gives 2.4 before MEUtil.ChinaRound rounds it to a whole number.
            int x = (int) MEUtil.ChinaRound(transPos.x - m_MapGridData.width * 0.5f, 0);
            int y = (int) MEUtil.ChinaRound(transPos.y - m_MapGridData.height * 0.5f, 0);

            // Clamping keeps the whole footprint inside the map. With map width 10 and element
            // width 2, a cell x of 9 becomes 10 - 2 = 8, and a negative x becomes 0.
            if (x < 0)
            {
                x = 0;
            }
            else if ((x + m_MapGridData.width) > mapData.width)
            {
                x = mapData.width - m_MapGridData.width;
            }

            if(y < 0)
            {
                y = 0;
            }
            else if((y + m_MapGridData.height) > mapData.height)
            {
                y = mapData.height - m_MapGridData.height;
            }

            // Back to the centre of the snapped footprint: cell x 8 with width 2 gives 9.
            float posx = (x + m_MapGridData.width * 0.5f);
            float posy = (float) (y + m_MapGridData.height * 0.5);
            // For extended records the stored offsets are subtracted before the position is
            // written back.
            if (this.IsEx())
            {
                MapGridDataEx mapGridDataEx = m_MapGridData as MapGridDataEx;
                posx -= (float)mapGridDataEx.offset_x;
                posy -= (float)mapGridDataEx.offset_y;
            }

            Vector3 vector3 = new Vector3(posx, posy, transPos.z);
            this.transform.localPosition = vector3;
            Debug.Log("限制位置 >>>> " + vector3);
            // The snapped position goes into the grid data, whose x and y the next log reads back.
            m_MapGridData.SetPosition(vector3);
            Debug.Log("格子坐标 >>>> (" + m_MapGridData.x + "/" + m_MapGridData.y + ")");
        }

        /// <summary>
        /// Stores the width, resizes the sprite (if any) and the collider to the record's size,
        /// then sets the transform from the record's position. Without a SpriteRenderer only the
        /// collider and position change. Returns the stored width.
        /// </summary>
        public int SetWidth(int value)
        {
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                m_MapGridData.width = value;
                spriteRenderer.size = m_MapGridData.ToSize();

                BoxCollider boxCollider = GetComponent<BoxCollider>();
                if (boxCollider != null)
                {
                    boxCollider.size = m_MapGridData.ToSize();
                }

                transform.localPosition = m_MapGridData.GetPosition();

                
            }
            else
            {
                m_MapGridData.width = value;
                BoxCollider boxCollider = GetComponent<BoxCollider>();
                if (boxCollider != null)
                {
                    boxCollider.size = m_MapGridData.ToSize();
                }

                transform.localPosition = m_MapGridData.GetPosition();
            }

            return m_MapGridData.width;
        }

        /// <summary>
        /// Same steps as SetWidth, for the height.
        /// </summary>
        public int SetHeight(int value)
        {
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                m_MapGridData.height = value;
                spriteRenderer.size = m_MapGridData.ToSize();

                BoxCollider boxCollider = GetComponent<BoxCollider>();
                if (boxCollider != null)
                {
                    boxCollider.size = m_MapGridData.ToSize();
                }

                transform.localPosition = m_MapGridData.GetPosition();
            }
            else
            {
                m_MapGridData.height = value;
                BoxCollider boxCollider = GetComponent<BoxCollider>();
                if (boxCollider != null)
                {
                    boxCollider.size = m_MapGridData.ToSize();
                }

                transform.localPosition = m_MapGridData.GetPosition();
            }

            return m_MapGridData.height;
        }

        /// <summary>
        /// Changes only the record's z and the transform's depth; sorting order is left to
        /// SetOrderLayer.
        /// </summary>
        public void SetZ(int z)
        {
            m_MapGridData.z = z;

            Vector3 localPosition = this.transform.localPosition;
            localPosition.z = z;
            this.transform.localPosition = localPosition;
        }

        /// <summary>
        /// Applies the order to renderers on this object only; renderers on children keep their own
        /// order.
        /// </summary>
        public void SetOrderLayer(int value)
        {
            m_MapGridData.orderLayer = value;

            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            if(spriteRenderer != null)
            {
                spriteRenderer.sortingOrder = m_MapGridData.orderLayer;
            }

            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
            if (meshRenderer != null)
            {
                meshRenderer.sortingOrder = m_MapGridData.orderLayer;
            }
        }

        /// <summary>
        /// Same facing rules as Init: VisionPlayer for players, VisionNpcMonster for NPCs,
        /// otherwise the model child or this transform.
        /// </summary>
        public void SetDirect(int value)
        {
            m_MapGridData.direct = value;

            if (m_ActorInfo.type == (int)ObjectType.Player)
                this.GetComponent<VisionPlayer>().Init(m_MapGridData.direct, m_MapGridData.status, m_MapGridData.objectId);
            else
            {
                Debug.Log("m_MapGridData.direct >" + m_MapGridData.direct);
                Debug.Log("m_MapGridData.direct >>>" + MapHelper.RotateObject(m_MapGridData.direct));
                
                VisionNpcMonster vnm = transform.GetComponent<VisionNpcMonster>();
                if (vnm != null)
                {
                    //  NPC仅可设置上下左右朝向
                    vnm.Rotate(m_MapGridData.direct, true);
                }
                else
                {
                    Transform model = transform.Find("model");
                    if (model != null)
                    {
                        model.localRotation = MapHelper.RotateObject(m_MapGridData.direct);
                    }
                    else
                        transform.localRotation = MapHelper.RotateObject(m_MapGridData.direct);
                }

                
            }    

        }

        /// <summary>
        /// Stores the friend and refreshes the label; -1 hides it.
        /// </summary>
        public void SetFriend(int value)
        {
            m_MapGridData.friend = value;

            this.ShowFriendId(m_MapGridData.friend);
        }

        /// <summary>
        /// Data only; nothing in the scene changes.
        /// </summary>
        public void SetTarget(int value)
        {
            m_MapGridData.target = value;
        }

        /// <summary>
        /// The int is cast to PlayerStatus for a VisionPlayer or to NpcAnimStatus for a
        /// VisionNpcMonster; with neither, only the record changes.
        /// </summary>
        public void SetStatus(int value)
        {
            m_MapGridData.status = value;
            VisionPlayer vp = GetComponent<VisionPlayer>();
            if (vp != null)
                vp.UpdateToStatus((PlayerStatus)value);
            else
            {
                VisionNpcMonster vnm = GetComponent<VisionNpcMonster>();
                if (vnm != null)
                    vnm.UpdateToStatus((NpcAnimStatus)value);
            }
        }

        /// <summary>
        /// Moves this element's record between the objects list and the objectExs list of
        /// MEDataMgr.mapData. It builds a record of the other type, calls CopyTo on it with the
        /// current record, removes the old record from its list and adds the new one to the other.
        /// Asking for the type it already has only logs and returns.
        /// </summary>
        public void SetEx(bool value)
        {
            List<MapGridData> objects = TSingleton<MEDataMgr>.Singleton.mapData.objects;
            List<MapGridDataEx> objectExs = TSingleton<MEDataMgr>.Singleton.mapData.objectExs;

            if (value)
            {
                if (m_MapGridData is MapGridDataEx)
                {
                    Debug.Log("当前m_MapGridData是MapGridDataEx类型，不需要转换");
                    return;
                }

                MapGridDataEx mapik = new MapGridDataEx();
                mapik.CopyTo(m_MapGridData);

                // Removal has to use the old reference, so it happens before the field is
                // replaced.
                objects.Remove(this.m_MapGridData);
                this.m_MapGridData = null;
                this.m_MapGridData = mapik;

                objectExs.Add(mapik);
            }
            else
            {
                if (!(m_MapGridData is MapGridDataEx))
                {
                    Debug.Log("当前m_MapGridData不是MapGridDataEx类型，不可转为MapGridData");
                    return;
                }

                MapGridData mapGridData = new MapGridData();
                mapGridData.CopyTo(m_MapGridData);

                objectExs.Remove(this.m_MapGridData as MapGridDataEx);
                this.m_MapGridData = null;
                this.m_MapGridData = mapGridData;

                objects.Add(mapGridData);
            }

        }

        /// <summary>
        /// Offsets exist only on extended records; for a plain record nothing changes and 0 is
        /// returned. Afterwards the transform is moved to the record's position.
        /// </summary>
        public double SetOffsetX(double value)
        {
            MapGridDataEx mapGridDataEx = m_MapGridData as MapGridDataEx;
            if (mapGridDataEx != null)
            {
                mapGridDataEx.offset_x = value;
                this.transform.localPosition = mapGridDataEx.GetPosition();

                return mapGridDataEx.offset_x;
            }

            return 0;
        }

        /// <summary>
        /// Same as SetOffsetX, for the y offset.
        /// </summary>
        public double SetOffsetY(double value)
        {
            MapGridDataEx mapGridDataEx = m_MapGridData as MapGridDataEx;
            if (mapGridDataEx != null)
            {
                mapGridDataEx.offset_y = value;
                this.transform.localPosition = mapGridDataEx.GetPosition();

                return mapGridDataEx.offset_y;
            }

            return 0;
        }

        /// <summary>
        /// The width offset is stored only for a tiled element with a SpriteRenderer. Otherwise the
        /// previous offset is returned unchanged, or 0 for a plain record.
        /// </summary>
        public double SetOffsetW(double value)
        {
            MapGridDataEx mapGridDataEx = m_MapGridData as MapGridDataEx;
            if (mapGridDataEx != null)
            {
                SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
                if(spriteRenderer != null && m_ActorInfo.isTile)
                {
                    mapGridDataEx.offset_w = value;
                    spriteRenderer.size = m_MapGridData.ToSize();

                    BoxCollider boxCollider = GetComponent<BoxCollider>();
                    if (boxCollider != null)
                    {
                        boxCollider.size = m_MapGridData.ToSize();
                    }
                }

                return mapGridDataEx.offset_w;
            }

            return 0;
        }

        /// <summary>
        /// Same rules as SetOffsetW, for the height offset.
        /// </summary>
        public double SetOffsetH(double value)
        {
            MapGridDataEx mapGridDataEx = m_MapGridData as MapGridDataEx;
            if (mapGridDataEx != null)
            {
                SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
                if (spriteRenderer != null && m_ActorInfo.isTile)
                {
                    mapGridDataEx.offset_h = value;
                    spriteRenderer.size = m_MapGridData.ToSize();

                    BoxCollider boxCollider = GetComponent<BoxCollider>();
                    if (boxCollider != null)
                    {
                        boxCollider.size = m_MapGridData.ToSize();
                    }
                }

                return mapGridDataEx.offset_h;
            }

            return 0;
        }

        /// <summary>
        /// Returns 0 for a plain record, the same value as an extended record with a zero offset.
        /// </summary>
        public double GetOffsetX()
        {
            MapGridDataEx mapGridDataEx = m_MapGridData as MapGridDataEx;
            if (mapGridDataEx != null)
            {
                return mapGridDataEx.offset_x;
            }

            return 0;
        }

        public double GetOffsetY()
        {
            MapGridDataEx mapGridDataEx = m_MapGridData as MapGridDataEx;
            if (mapGridDataEx != null)
            {
                return mapGridDataEx.offset_y;
            }

            return 0;
        }

        public double GetOffsetW()
        {
            MapGridDataEx mapGridDataEx = m_MapGridData as MapGridDataEx;
            if (mapGridDataEx != null)
            {
                return mapGridDataEx.offset_w;
            }

            return 0;
        }

        public double GetOffsetH()
        {
            MapGridDataEx mapGridDataEx = m_MapGridData as MapGridDataEx;
            if (mapGridDataEx != null)
            {
                return mapGridDataEx.offset_h;
            }

            return 0;
        }

        /// <summary>
        /// False when no record is bound, as after Delete.
        /// </summary>
        public bool IsEx()
        {
            return m_MapGridData != null && m_MapGridData is MapGridDataEx ? true : false;
        }

        /// <summary>
        /// Highlights while grabbed: scale 1.1, the second material on every child sprite and the
        /// outline shader on skinned meshes. False sets scale to exactly 1, the first material and
        /// Unlit/Texture, so m_Materials needs at least two entries. Reading
        /// SkinnedMeshRenderer.material gives each renderer its own material instance, so the
        /// shader change stays local.
        /// </summary>
        public void Zoom(bool value)
        {
            if (value)
            {
                this.transform.localScale = Vector3.one * 1.1f;
                foreach (var item in this.transform.GetComponentsInChildren<SpriteRenderer>())
                {
                    item.material = m_Materials[1];
                }

                SkinnedMeshRenderer[] meshRender = this.transform.GetComponentsInChildren<SkinnedMeshRenderer>();
                Debug.Log("meshRender = " + meshRender.Length);
                foreach (var item in meshRender)
                {
                    item.material.shader = Shader.Find("Custom/OutLine");
                }
            }
            else
            {
                this.transform.localScale = Vector3.one;
                foreach (var item in this.transform.GetComponentsInChildren<SpriteRenderer>())
                {
                    item.material = m_Materials[0];
                }

                foreach (var item in this.transform.GetComponentsInChildren<SkinnedMeshRenderer>())
                {
                    item.material.shader = Shader.Find("Unlit/Texture");
                }
            }
        }

        public void ShowFriendId(int value)
        {
            Transform friendIdObject = transform.Find("friendId");

            // A missing friendId child, or a missing Text grandchild with a TextMesh, throws here
            // before the -1 check.
            TextMesh textMesh = friendIdObject.Find("Text").GetComponent<TextMesh>();

            if (value == DEFAULT_FRIEND)
            {
                // Zero scale hides the label while keeping the object active.
                friendIdObject.localScale = Vector3.zero;
                return;
            }

            friendIdObject.localScale = Vector3.one;
            textMesh.text = value.ToString();
        }

        /// <summary>
        /// The record is removed through MEDataMgr before the object goes. DestroyImmediate
        /// destroys it at once rather than at the end of the frame.
        /// </summary>
        public void Delete()
        {
            if(m_MapGridData != null)
            {
                TSingleton<MEDataMgr>.Singleton.RemoveGridData(m_MapGridData);
                m_MapGridData = null;
            }
            
            if(this.gameObject != null)
                DestroyImmediate(this.gameObject);
        }
    }
}
