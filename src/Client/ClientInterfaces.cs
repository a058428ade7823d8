/*
 * Interfaces for UI parameter selection, drop components, auto-sizing parents and scene lifecycle.
 * ISelectParam carries the command type; each sub-interface adds one kind of parameter, and most
 * also add a getter for the RectTransform of the matching button.
 */
using System;
using Client.Game.Code;
using Client.Game.Role;
using UnityEngine;

namespace Client
{
    public interface IAutoSizeParent
    {
        void OnChildSizeChanged();
    }

    /// <summary>
    /// The constraint limits T to DropObject or its subclasses, so callers get typed arrays without
    /// casting.
    /// </summary>
    public interface IDropComponet<T> where T : DropObject
    {
        T[] GetDropComponets();
    }

    public interface ISelectParam
    {
        CmdType cmdType { get; set; }
    }

    public interface IParamCondition : ISelectParam
    {
        UICondition condition { get; set; }
    }

    public interface IParamDirect : ISelectParam
    {
        RectTransform GetDirectButtonRect();

        int direct { get; set; }
    }

    public interface IParamNpc : ISelectParam
    {
        Npc targetNpc { get; set; }

        RectTransform GetNpcButtonRect();
    }

    public interface IParamNumber : ISelectParam
    {
        UIIntVal number { get; set; }
    }

    public interface IParamOperator : ISelectParam
    {
        RectTransform GetOperatorButtonRect();

        OperatorType operatorType { get; set; }
    }

    public interface IParamPlayer : ISelectParam
    {
        int id { get; set; }

        Player executePlayer { get; set; }

        RectTransform GetPlayerButtonRect();
    }

    /// <summary>
    /// Scene contract: parameters go in and out as int arrays, Tick receives the elapsed time in
    /// milliseconds as a long, and both preload methods take an Action callback.
    /// </summary>
    public interface SceneInterface
    {
        void SetParam(int[] param);

        int[] GetParam();

        void Tick(long deltaTimeInMillisecond);

        void PreLoadObj(Action action);

        void PreLoadUI(Action action);

        void LoadEnd();

        void Clear();
    }
}
