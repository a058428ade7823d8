// Stand-in for Unity's Dropdown (UnityEngine.UI), headless: the option list, the chosen value with its event, and the
// caption kept in step; opening it builds no item list (EventSystem.ChooseOption picks an item).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;

            public OptionData() { }

            public OptionData(string text) { this.text = text; }

            public OptionData(Sprite image) { this.image = image; }

            public OptionData(string text, Sprite image)
            {
                this.text = text;
                this.image = image;
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }

            public Sprite image
            {
                get { return m_Image; }
                set { m_Image = value; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        static readonly OptionData s_NoOptionData = new OptionData();

        [SerializeField] RectTransform m_Template;
        [SerializeField] Text m_CaptionText;
        [SerializeField] Image m_CaptionImage;
        [SerializeField] Text m_ItemText;
        [SerializeField] Image m_ItemImage;
        [SerializeField] int m_Value;
        // Unity wraps the list in an OptionDataList; kept as a plain list so Instantiate copies it, not shares it.
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();
        [SerializeField] float m_AlphaFadeSpeed = 0.15f;

        bool m_Expanded;

        protected Dropdown() { }

        public RectTransform template
        {
            get { return m_Template; }
            set
            {
                m_Template = value;
                RefreshShownValue();
            }
        }

        public Text captionText
        {
            get { return m_CaptionText; }
            set
            {
                m_CaptionText = value;
                RefreshShownValue();
            }
        }

        public Image captionImage
        {
            get { return m_CaptionImage; }
            set
            {
                m_CaptionImage = value;
                RefreshShownValue();
            }
        }

        public Text itemText
        {
            get { return m_ItemText; }
            set
            {
                m_ItemText = value;
                RefreshShownValue();
            }
        }

        public Image itemImage
        {
            get { return m_ItemImage; }
            set
            {
                m_ItemImage = value;
                RefreshShownValue();
            }
        }

        public List<OptionData> options
        {
            get
            {
                if (m_Options == null) m_Options = new List<OptionData>();
                return m_Options;
            }
            set
            {
                m_Options = value;
                RefreshShownValue();
            }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public float alphaFadeSpeed
        {
            get { return m_AlphaFadeSpeed; }
            set { m_AlphaFadeSpeed = value; }
        }

        public int value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        /// <summary>Stand-in: whether the list is open (Show was called and Hide not yet).</summary>
        public bool IsExpanded { get { return m_Expanded; } }

        public void SetValueWithoutNotify(int input) { Set(input, false); }

        void Set(int value, bool sendCallback = true)
        {
            if (value == m_Value || options.Count == 0) return;
            m_Value = Mathf.Clamp(value, 0, options.Count - 1);
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_CaptionImage != null) m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            if (m_Template != null) m_Template.gameObject.SetActive(false);
        }

        protected override void Start()
        {
            base.Start();
            RefreshShownValue();
        }

        protected override void OnDisable()
        {
            // Only the open flag is dropped here, whereas Unity's OnDisable also destroys any
            // shown item list at once.
            m_Expanded = false;
            base.OnDisable();
        }

        public void RefreshShownValue()
        {
            var data = s_NoOptionData;
            if (options.Count > 0) data = options[Mathf.Clamp(m_Value, 0, options.Count - 1)];
            if (m_CaptionText != null) m_CaptionText.text = data != null && data.text != null ? data.text : "";
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = data != null ? data.image : null;
                m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            }
        }

        public void AddOptions(List<OptionData> options)
        {
            this.options.AddRange(options);
            RefreshShownValue();
        }

        public void AddOptions(List<string> options)
        {
            foreach (var s in options) this.options.Add(new OptionData(s));
            RefreshShownValue();
        }

        public void AddOptions(List<Sprite> options)
        {
            foreach (var s in options) this.options.Add(new OptionData(s));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_Expanded) return;
            m_Expanded = true;
        }

        /// <summary>
        /// Only the open flag is cleared here, whereas Unity's Hide also fades out and destroys the
        /// built item list and then selects the dropdown again, so alphaFadeSpeed has no effect in
        /// this stub.
        /// </summary>
        public void Hide() { m_Expanded = false; }

        public virtual void OnPointerClick(PointerEventData eventData) { Show(); }

        public virtual void OnSubmit(BaseEventData eventData) { Show(); }

        public virtual void OnCancel(BaseEventData eventData) { Hide(); }
    }
}
