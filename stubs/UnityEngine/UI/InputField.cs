// Stand-in for Unity's InputField (UnityEngine.UI), headless: text with validation, character limit and content
// type; setting it updates the text component and fires onValueChanged; leaving the field fires onEndEdit. Typing
// comes from EventSystem.Type.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace UnityEngine.UI
{
    /// <summary>
    /// Holds the field's text, caret and focus without drawing anything. m_AllowInput is the focus
    /// flag: ActivateInputField sets it from selection, clicks and submit, and deselection,
    /// disabling or a line break typed into a field that is not MultiLineNewline clears it.
    /// Focusing also sets m_SelectAll, so the next character StandInType accepts wipes the text
    /// first. Text set through the property is stripped, validated per character and cut to the
    /// limit before the label and placeholder are refreshed.
    /// </summary>
    public class InputField : Selectable, IUpdateSelectedHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }

        public enum InputType { Standard, AutoCorrect, Password }

        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }

        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [FormerlySerializedAs("text")] [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [FormerlySerializedAs("inputType")] [SerializeField] InputType m_InputType = InputType.Standard;
        [FormerlySerializedAs("asteriskChar")] [SerializeField] char m_AsteriskChar = '*';
        [FormerlySerializedAs("lineType")] [SerializeField] LineType m_LineType = LineType.SingleLine;
        [FormerlySerializedAs("hideMobileInput")] [SerializeField] bool m_HideMobileInput;
        [FormerlySerializedAs("validation")] [SerializeField] CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [FormerlySerializedAs("characterLimit")] [SerializeField] int m_CharacterLimit;
        [FormerlySerializedAs("onSubmit")] [FormerlySerializedAs("m_OnSubmit")] [FormerlySerializedAs("m_EndEdit")] [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [FormerlySerializedAs("onValueChange")] [FormerlySerializedAs("m_OnValueChange")] [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        OnValidateInput m_OnValidateInput;
        [SerializeField] Color m_CaretColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        [SerializeField] bool m_CustomCaretColor;
        [SerializeField] Color m_SelectionColor = new Color(168f / 255f, 206f / 255f, 255f / 255f, 192f / 255f);
        [FormerlySerializedAs("mValue")] [SerializeField] protected string m_Text = "";
        [Range(0f, 4f)] [SerializeField] float m_CaretBlinkRate = 0.85f;
        [Range(1, 5)] [SerializeField] int m_CaretWidth = 1;
        [SerializeField] bool m_ReadOnly;
        [SerializeField] bool m_ShouldActivateOnSelect = true;

        bool m_AllowInput;
        bool m_SelectAll;
        int m_CaretPosition;

        protected InputField() { }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public void SetTextWithoutNotify(string input) { SetText(input, false); }

        void SetText(string value, bool sendCallback)
        {
            if (text == value) return;
            if (value == null) value = "";
            value = value.Replace("\0", string.Empty);
            if (m_LineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
            if (onValidateInput != null || characterValidation != CharacterValidation.None)
            {
                m_Text = "";
                OnValidateInput validator = onValidateInput ?? Validate;
                int count = characterLimit > 0 ? Math.Min(characterLimit, value.Length) : value.Length;
                for (int i = 0; i < count; i++)
                {
                    char c = validator(m_Text, m_Text.Length, value[i]);
                    if (c != 0) m_Text += c;
                }
            }
            else m_Text = characterLimit > 0 && value.Length > characterLimit ? value.Substring(0, characterLimit) : value;
            m_CaretPosition = m_Text.Length;
            if (sendCallback) SendOnValueChanged();
            UpdateLabel();
        }

        public bool isFocused { get { return m_AllowInput; } }

        public float caretBlinkRate
        {
            get { return m_CaretBlinkRate; }
            set { m_CaretBlinkRate = value; }
        }

        public int caretWidth
        {
            get { return m_CaretWidth; }
            set { m_CaretWidth = value; }
        }

        public Text textComponent
        {
            get { return m_TextComponent; }
            set
            {
                m_TextComponent = value;
                UpdateLabel();
            }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set { m_Placeholder = value; }
        }

        public Color caretColor
        {
            get { return m_CustomCaretColor ? m_CaretColor : (textComponent != null ? textComponent.color : m_CaretColor); }
            set { m_CaretColor = value; }
        }

        public bool customCaretColor
        {
            get { return m_CustomCaretColor; }
            set { m_CustomCaretColor = value; }
        }

        public Color selectionColor
        {
            get { return m_SelectionColor; }
            set { m_SelectionColor = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public OnValidateInput onValidateInput
        {
            get { return m_OnValidateInput; }
            set { m_OnValidateInput = value; }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                UpdateLabel();
            }
        }

        public bool shouldHideMobileInput
        {
            get { return m_HideMobileInput; }
            set { m_HideMobileInput = value; }
        }

        public bool shouldActivateOnSelect
        {
            get { return m_ShouldActivateOnSelect; }
            set { m_ShouldActivateOnSelect = value; }
        }

        public bool readOnly
        {
            get { return m_ReadOnly; }
            set { m_ReadOnly = value; }
        }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                EnforceContentType();
            }
        }

        public LineType lineType
        {
            get { return m_LineType; }
            set
            {
                m_LineType = value;
                SetToCustomIfContentTypeIsNot(ContentType.Standard, ContentType.Autocorrected);
            }
        }

        public InputType inputType
        {
            get { return m_InputType; }
            set
            {
                m_InputType = value;
                SetToCustom();
            }
        }

        public CharacterValidation characterValidation
        {
            get { return m_CharacterValidation; }
            set
            {
                m_CharacterValidation = value;
                SetToCustom();
            }
        }

        public bool multiLine { get { return m_LineType == LineType.MultiLineNewline || m_LineType == LineType.MultiLineSubmit; } }

        public char asteriskChar
        {
            get { return m_AsteriskChar; }
            set
            {
                m_AsteriskChar = value;
                UpdateLabel();
            }
        }

        public int caretPosition
        {
            get { return m_CaretPosition; }
            set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public int selectionAnchorPosition
        {
            get { return m_SelectAll ? 0 : m_CaretPosition; }
            // The value is ignored and only the select-all flag is cleared, unlike Unity, where
            // this setter moves the selection anchor to the given index.
            set { m_SelectAll = false; }
        }

        public int selectionFocusPosition
        {
            get { return m_CaretPosition; }
            set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        void EnforceContentType()
        {
            switch (m_ContentType)
            {
                case ContentType.Standard:
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.None;
                    break;
                case ContentType.Autocorrected:
                    m_InputType = InputType.AutoCorrect;
                    m_CharacterValidation = CharacterValidation.None;
                    break;
                case ContentType.IntegerNumber:
                    SingleLine(InputType.Standard, CharacterValidation.Integer);
                    break;
                case ContentType.DecimalNumber:
                    SingleLine(InputType.Standard, CharacterValidation.Decimal);
                    break;
                case ContentType.Alphanumeric:
                    SingleLine(InputType.Standard, CharacterValidation.Alphanumeric);
                    break;
                case ContentType.Name:
                    SingleLine(InputType.Standard, CharacterValidation.Name);
                    break;
                case ContentType.EmailAddress:
                    SingleLine(InputType.Standard, CharacterValidation.EmailAddress);
                    break;
                case ContentType.Password:
                    SingleLine(InputType.Password, CharacterValidation.None);
                    break;
                case ContentType.Pin:
                    SingleLine(InputType.Password, CharacterValidation.Integer);
                    break;
            }
            UpdateLabel();
        }

        void SingleLine(InputType input, CharacterValidation validation)
        {
            m_LineType = LineType.SingleLine;
            m_InputType = input;
            m_CharacterValidation = validation;
        }

        void SetToCustomIfContentTypeIsNot(params ContentType[] allowed)
        {
            if (m_ContentType == ContentType.Custom) return;
            foreach (var t in allowed) if (m_ContentType == t) return;
            m_ContentType = ContentType.Custom;
        }

        void SetToCustom()
        {
            if (m_ContentType != ContentType.Custom) m_ContentType = ContentType.Custom;
        }

        protected char Validate(string text, int pos, char ch)
        {
            if (characterValidation == CharacterValidation.None || !enabled) return ch;
            if (characterValidation == CharacterValidation.Integer || characterValidation == CharacterValidation.Decimal)
            {
                bool cursorBeforeDash = pos == 0 && text.Length > 0 && text[0] == '-';
                bool dashInSelection = text.Length > 0 && text[0] == '-' && m_SelectAll;
                if (!cursorBeforeDash || dashInSelection)
                {
                    if (ch >= '0' && ch <= '9') return ch;
                    if (ch == '-' && (pos == 0 || dashInSelection)) return ch;
                    if ((ch == '.' || ch == ',') && characterValidation == CharacterValidation.Decimal && text.IndexOfAny(new[] { '.', ',' }) == -1) return ch;
                }
            }
            else if (characterValidation == CharacterValidation.Alphanumeric)
            {
                if (ch >= 'A' && ch <= 'Z' || ch >= 'a' && ch <= 'z' || ch >= '0' && ch <= '9') return ch;
            }
            else if (characterValidation == CharacterValidation.Name)
            {
                if (char.IsLetter(ch))
                {
                    if (char.IsLower(ch) && (pos == 0 || text[pos - 1] == ' ')) return char.ToUpper(ch);
                    if (char.IsUpper(ch) && pos > 0 && text[pos - 1] != ' ' && text[pos - 1] != '\'') return char.ToLower(ch);
                    return ch;
                }
                if (ch == '\'' && !text.Contains("'") && !(pos > 0 && (text[pos - 1] == ' ' || text[pos - 1] == '\''))) return ch;
                if (ch == ' ' && pos > 0 && text[pos - 1] != ' ' && text[pos - 1] != '\'') return ch;
            }
            else if (characterValidation == CharacterValidation.EmailAddress)
            {
                if (ch >= 'A' && ch <= 'Z' || ch >= 'a' && ch <= 'z' || ch >= '0' && ch <= '9') return ch;
                if (ch == '@' && text.IndexOf('@') == -1) return ch;
                const string kEmailSpecialCharacters = "!#$%&'*+-/=?^_`{|}~";
                if (kEmailSpecialCharacters.IndexOf(ch) != -1) return ch;
                if (ch == '.')
                {
                    char lastChar = text.Length > 0 ? text[Mathf.Clamp(pos, 0, text.Length - 1)] : ' ';
                    char nextChar = text.Length > 0 ? text[Mathf.Clamp(pos + 1, 0, text.Length - 1)] : '\n';
                    if (lastChar != '.' && nextChar != '.') return ch;
                }
            }
            return (char)0;
        }

        protected void SendOnValueChanged()
        {
            if (m_OnValueChanged != null) m_OnValueChanged.Invoke(text);
        }

        protected void SendOnSubmit()
        {
            if (m_OnEndEdit != null) m_OnEndEdit.Invoke(m_Text);
        }

        protected void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                string shown = m_Text ?? "";
                if (m_InputType == InputType.Password) shown = new string(m_AsteriskChar, shown.Length);
                m_TextComponent.text = shown;
            }
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        public void ForceLabelUpdate() { UpdateLabel(); }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Text == null) m_Text = "";
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            m_AllowInput = false;
            base.OnDisable();
        }

        /// <summary>
        /// Unity only flags the field here and activates it on its next LateUpdate, where it may
        /// also open a touch keyboard, and it refuses a text component without a font; this stub
        /// focuses at once, so isFocused is true right after the call.
        /// </summary>
        public void ActivateInputField()
        {
            if (m_TextComponent == null || !isActiveAndEnabled || !IsInteractable()) return;
            if (m_AllowInput) return;
            m_AllowInput = true;
            m_SelectAll = true;
            m_CaretPosition = m_Text.Length;
        }

        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            m_SelectAll = false;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            if (m_TextComponent != null && IsInteractable()) SendOnSubmit();
        }

        /// <summary>
        /// shift is ignored: the caret always jumps to the end and any selection is dropped,
        /// whereas Unity extends the selection when shift is true.
        /// </summary>
        public void MoveTextEnd(bool shift)
        {
            m_SelectAll = false;
            m_CaretPosition = m_Text.Length;
        }

        /// <summary>
        /// shift is ignored here as in MoveTextEnd; Unity extends the selection to the start when
        /// it is true.
        /// </summary>
        public void MoveTextStart(bool shift)
        {
            m_SelectAll = false;
            m_CaretPosition = 0;
        }

        // What typing one character does in Unity (Append then Insert): validate, replace a selection, respect the limit.
        internal void StandInType(string chars)
        {
            foreach (char raw in chars)
            {
                if (!m_AllowInput || m_ReadOnly) return;
                if (raw == '\n' && m_LineType != LineType.MultiLineNewline)
                {
                    DeactivateInputField();
                    return;
                }
                char c = raw;
                if (onValidateInput != null) c = onValidateInput(m_Text, m_CaretPosition, c);
                else if (characterValidation != CharacterValidation.None) c = Validate(m_Text, m_CaretPosition, c);
                if (c == 0) continue;
                if (m_SelectAll)
                {
                    m_Text = "";
                    m_CaretPosition = 0;
                    m_SelectAll = false;
                }
                if (characterLimit > 0 && m_Text.Length >= characterLimit) continue;
                m_CaretPosition = Mathf.Clamp(m_CaretPosition, 0, m_Text.Length);
                m_Text = m_Text.Insert(m_CaretPosition, c.ToString());
                m_CaretPosition++;
                SendOnValueChanged();
                UpdateLabel();
            }
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            if (m_ShouldActivateOnSelect) ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        /// <summary>
        /// Unlike Unity, the press position never places the caret; a left press only focuses an
        /// active, interactable field.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            base.OnPointerDown(eventData);
            ActivateInputField();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            if (!isFocused) ActivateInputField();
        }

        /// <summary>
        /// Empty here, whereas Unity reads and applies keyboard events for the focused field in
        /// this handler; in this stub typed text reaches the field only through StandInType.
        /// </summary>
        public virtual void OnUpdateSelected(BaseEventData eventData) { }

        /// <summary>
        /// Empty here, as are OnDrag and OnEndDrag, so dragging never selects text as it does in
        /// Unity.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }

        public virtual void OnDrag(PointerEventData eventData) { }

        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
