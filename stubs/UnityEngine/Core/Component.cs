// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine), headless: the life cycle
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines and Invoke, driven by StandIn.Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject != null ? m_GameObject.transform : null; } }

        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.name : base.name; }
            set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }

        public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }

        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }

        public void GetComponents<T>(List<T> results) { m_GameObject.GetComponents(results); }

        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName, object value = null) { m_GameObject.SendMessage(methodName, value); }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            if (this is Transform)
            {
                m_GameObject.DestroyNow();
                return;
            }
            var b = this as Behaviour;
            if (b != null) b.OnDestroyed(m_GameObject.activeInHierarchy);
            m_GameObject.m_Components.Remove(this);
            base.DestroyNow();
        }
    }

    public class Behaviour : Component
    {
        [Internal.EngineState] internal bool m_Enabled = true;
        internal bool m_Awoken, m_Running, m_Started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject == null || !m_GameObject.activeInHierarchy || !m_Awoken) return;
                if (value) Enable();
                else Disable();
            }
        }

        public bool isActiveAndEnabled { get { return m_Running; } }

        internal void OnBecameActive()
        {
            if (m_Destroyed) return;
            if (!m_Awoken)
            {
                m_Awoken = true;
                Engine.Call(this, "Awake");
                if (m_Destroyed || !m_GameObject.activeInHierarchy) return;
            }
            if (m_Enabled) Enable();
        }

        internal void OnBecameInactive()
        {
            if (m_Running) Disable();
            (this as MonoBehaviour)?.StopAllCoroutines();
        }

        void Enable()
        {
            if (m_Running) return;
            m_Running = true;
            Engine.Register(this);
            Engine.Call(this, "OnEnable");
        }

        void Disable()
        {
            if (!m_Running) return;
            m_Running = false;
            Engine.Call(this, "OnDisable");
        }

        internal void OnDestroyed(bool wasActive)
        {
            if (m_Running) Disable();
            (this as MonoBehaviour)?.StopAllCoroutines();
            (this as MonoBehaviour)?.CancelInvoke();
            if (m_Awoken) Engine.Call(this, "OnDestroy");
            Engine.Unregister(this);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public bool useGUILayout { get; set; }

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            // A name that matches no method leaves m null, so the Invoke call below throws
            // NullReferenceException here, unlike Unity, which logs an error that the coroutine
            // couldn't be started.
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in m_Coroutines.ToArray()) if (co.Root == routine) co.Stop();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var co in m_Coroutines.ToArray()) if (co.Root.GetType().Name.Contains("<" + methodName + ">")) co.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var co in m_Coroutines.ToArray()) co.Stop();
        }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { Engine.CancelInvoke(this, null); }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

        public bool IsInvoking() { return Engine.IsInvoking(this, null); }
    }
}
