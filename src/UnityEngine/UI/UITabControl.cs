/*
 * A toggle-like Selectable for tabs. UITabGroup switches the other tabs in a group off when one
 * turns on. Clicking or submitting flips isOn, and Set applies the group rule. PlayEffect then
 * shows or closes the linked TabView, recolors the target graphic and fades the graphic. Finally
 * the change callback fires. Enabling and disabling the tab register and unregister it with its
 * group.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Tab", 35), RequireComponent(typeof(RectTransform))]
    public class UITabControl : Selectable, IPointerClickHandler, ISubmitHandler, ICanvasElement
    {
        public enum ToggleTransition
        {
            None,
            Fade
        }

        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField]
        private UITabGroup m_Group;
        /// <summary>
        /// In play mode, assigning a group re-registers the tab with it and replays the effect
        /// instantly; in edit mode only the field changes.
        /// </summary>
        public UITabGroup group { get { return m_Group; } set { if (Application.isPlaying) { SetToggleGroup(value, true); PlayEffect(true); } m_Group = value; } }

        /// <summary>
        /// FormerlySerializedAs keeps values that were saved under the old field name IsActive.
        /// </summary>
        [Tooltip("Is the toggle currently on or off?")]
        [FormerlySerializedAs("IsActive")]
        [SerializeField]
        private bool m_IsOn;

        public Graphic graphic;

        public Color SelectedColor;

        public UITabView TabView;

        public bool isOn { get { return m_IsOn; } set { Set(value); } }

        public Toggle.ToggleEvent onValueChanged = new Toggle.ToggleEvent();

        public Toggle.ToggleTransition toggleTransition = Toggle.ToggleTransition.Fade;

        protected UITabControl()
        { }

        void InternalToggle()
        {
            // Clicks and submits on an inactive or non-interactable tab do nothing.
            if (!IsActive() || !IsInteractable())
                return;

            isOn = !isOn;
        }

        protected override void OnDisable()
        {
            // Passing false keeps m_Group, so OnEnable can register with the same group again
            // without switching the other tabs off.
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            SetToggleGroup(m_Group, false);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggle();
        }

        public virtual void GraphicUpdateComplete()
        {}

        public virtual void LayoutComplete()
        {}

        void PlayEffect(bool instant)
        {
            ShowTab();

            if (graphic == null)
                return;

            // Edit mode sets the alpha directly. Play mode crossfades while ignoring time scale,
            // so fades still run while the game is paused.
            if (!Application.isPlaying)
                graphic.canvasRenderer.SetAlpha(m_IsOn ? 1f : 0f);
            else
				graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, instant ? 0f : 0.1f, true);
        }

        void ShowTab()
        {
            // A tab that is on gets the normal color and opens its view; a tab that is off gets
            // SelectedColor and closes its view. The view calls happen only in play mode.
            if (m_IsOn)
            {
                if(targetGraphic != null){
                    targetGraphic.color = colors.normalColor;
                }

                if (TabView != null && Application.isPlaying)
                {
                    TabView.OnShowTab();
                }
            }
            else
            {
                if(targetGraphic != null){
                    targetGraphic.color = SelectedColor;
                }

                if (TabView != null && Application.isPlaying)
                {
                    TabView.OnCloseTab();
                }
            }
        }

        public virtual void Rebuild(CanvasUpdate executing)
        {
            // Reports the current state to listeners during the prelayout canvas pass.
            if (executing == CanvasUpdate.Prelayout)
                onValueChanged.Invoke(m_IsOn);
        }

        Transform ICanvasElement.transform
        {
            get { return transform; }
        }

        void Set(bool value)
        {
            Set(value, true);
        }

        void Set(bool value, bool sendCallback)
        {
            // Setting the same value does nothing: no effect and no callback.
            if (m_IsOn == value)
                return;

            m_IsOn = value;
            if (m_Group != null && IsActive())
            {
                // Turning a tab on tells the group to switch the others off. Turning one off
                // forces it back on if no tab would remain on and the group disallows switch-off.
                // With A on and B off, clicking A leaves A on, and the callback still fires with
                // true.
                if (m_IsOn || (!m_Group.AnyTabsOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyTabOn(this); 
                }
            }

            PlayEffect(toggleTransition == Toggle.ToggleTransition.None);
            if (sendCallback)
                onValueChanged.Invoke(m_IsOn);
        }

        private void SetToggleGroup(UITabGroup newGroup, bool setMemberValue)
        {
            // Leaves the current group, optionally adopts the new one and joins it only while
            // active. If this tab is on and the group actually changed, it turns off the new
            // group's other tabs.
            var oldGroup = m_Group;

            if (m_Group != null)
                m_Group.UnregisterTab(this);

            if (setMemberValue)
                m_Group = newGroup;

            if (m_Group != null && IsActive())
                m_Group.RegisterTab(this);

            if (newGroup != null && newGroup != oldGroup && isOn && IsActive())
                m_Group.NotifyTabOn(this);
        }
    }

    public class UITabGroup : UIBehaviour
    {
        private List<UITabControl> Tabs = new List<UITabControl>();

        [SerializeField]
        private bool AllowSwitchOff;

        public bool allowSwitchOff { get { return AllowSwitchOff; } set { AllowSwitchOff = value; } }

        protected UITabGroup()
        { }

        private void ValidateTabsInGroup(UITabControl tab)
        {
            // Throws ArgumentException for a null tab or for one that is not registered here.
            if (tab == null || !Tabs.Contains(tab))
                throw new ArgumentException(string.Format("tab {0} is not part of tabGroup {1}", tab, this));
        }

        public void NotifyTabOn(UITabControl tab)
        {
            ValidateTabsInGroup(tab);
            // disable all toggles in the group
            for (var i = 0; i < Tabs.Count; i++)
            {
                if (Tabs[i] == tab)
                    continue;

                // Goes through isOn, so each tab switched off plays its effect and fires its
                // callback.
                Tabs[i].isOn = false;
            }
        }

        public void RegisterTab(UITabControl tab)
        {
            if (!Tabs.Contains(tab))
                Tabs.Add(tab);
        }

        public void SetAllTabsOff()
        {
            bool oldAllowSwitchOff = AllowSwitchOff;
            // Switch-off is allowed during the loop so Set does not force the last tab back on;
            // the old setting is restored afterwards.
            AllowSwitchOff = true;

            for (int i = 0; i < Tabs.Count; i++)
            {

                Tabs[i].isOn = false;
            }
            AllowSwitchOff = oldAllowSwitchOff;
        }

        public void UnregisterTab(UITabControl tab)
        {
            if (Tabs.Contains(tab))
                Tabs.Remove(tab);
        }

        public IEnumerable<UITabControl> ActiveTabs()
        {
            return Tabs.Where(x => x.isOn);
        }

        public bool AnyTabsOn()
        {
            return Tabs.Find(x => x.isOn) != null;
        }
    }
}
