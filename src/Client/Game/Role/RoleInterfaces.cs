/*
 * Interfaces for NPC guided movement and for the player's visual actor. IPlayer's action methods
 * take Action callbacks, and move, push and attack also receive the ErrorCode of the step, so the
 * visuals get both the outcome and the continuations.
 */
using System;
using Client.Game.Code;
using UnityEngine;

namespace Client.Game.Role
{
    public interface INpcMove
    {
        bool IsInGuide();

        void DoGuide();

        void FinishGuide();

        void StartMove();
    }

    public interface IPlayer
    {
        void Init(int direction, int status, int objectId);

        float GetPushSpeed();

        /// <summary>
        /// Takes the world target position, the step's result code, and two separate callbacks,
        /// leaveAction and action.
        /// </summary>
        void OnMoveAction(Vector3 target, ErrorCode code, Action leaveAction, Action action);

        void OnTurnAction(int turnDirection, Action action);

        void OnWaitAction(int wait, Action action);

        void OnPushAction(Action onPush, ErrorCode code, int direction, Action action);

        void OnPressAction(Action onPress, Action onPressed, Action action);

        void OnAttackAction(Action onAttack, ErrorCode code, Action action);

        void OnError(Action action);

        void SetFllow(Transform trans);

        /// <summary>
        /// Takes the position, direction and status, the same direction and status values that Init
        /// receives.
        /// </summary>
        void Restore(Vector3 position, int direction, int status);

        void Destroy();
    }
}
