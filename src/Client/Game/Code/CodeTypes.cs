/*
 * Result codes and execution states for running code blocks, arithmetic operators, and the
 * interfaces that blocks and actors implement. ICodeSerialize writes and reads a block through
 * LitJson, the parameter interfaces each hold one value, and each executor interface adds one
 * action method returning an ErrorCode.
 */
using LitJson;

namespace Client.Game.Code
{
    /// <summary>
    /// Members take implicit values 0 to 16 in declaration order, so Succ = 3, ToBroken = 6 and
    /// WaitAction = 7; inserting or reordering members shifts every later value and which side of
    /// each threshold a code falls on.
    /// </summary>
    public enum ErrorCode
    {
        None,
        Executing,
        Finish,
        /// <summary>
        /// Threshold: a finished run whose code is at most this reached no target.
        /// </summary>
        Succ,
        NotArriveTarget,
        ArriveTarget,
        /// <summary>
        /// Threshold: a move step whose code is below this still takes place.
        /// </summary>
        ToBroken,
        /// <summary>
        /// Threshold: a move ending with a code above this makes the player crash.
        /// </summary>
        WaitAction,
        Break,
        Error,
        OutOfRange,
        Obstacles,
        PushError,
        AttackError,
        UndefineVar,
        Unknow
    }

    /// <summary>
    /// Implicit values 0 to 7: Failed is 4, and Finished, Break and Error are 5, 6 and 7, so new
    /// members must keep this order.
    /// </summary>
    public enum ExeState
    {
        Idle,
        Waiting,
        Prepared,
        Executing,
        /// <summary>
        /// Threshold: the states above this are terminal (Finished, Break, Error).
        /// </summary>
        Failed,
        Finished,
        Break,
        Error
    }

    /// <summary>
    /// Add and Subtract alias ADD (1) and SUB (2); no member is 0, so the default value matches
    /// none.
    /// </summary>
    public enum OperatorType
    {
        ADD = 1,
        SUB = 2,
        MUL = 3,
        DIV = 4,
        Add = ADD,
        Subtract = SUB
    }

    public interface IBehaviorExecutor
    {
        IExecutorActor behaviorExecutor { get; set; }
    }

    /// <summary>
    /// Round-trips a code block through LitJson: Serialize writes to a JsonWriter, and
    /// DeserializeParam reads back from JsonData.
    /// </summary>
    public interface ICodeSerialize
    {
        string GetSerializeName();

        void Serialize(JsonWriter writer);

        void DeserializeParam(JsonData param);
    }

    public interface ICondition
    {
        Condition condition { get; set; }
    }

    public interface IDirect
    {
        int direct { get; set; }
    }

    public interface IEqualParam<T>
    {
        T leftTarget { get; set; }
    }

    public interface INumber
    {
        IntVal number { get; set; }
    }

    public interface IExecutor
    {
        void OnPrepare(Expression expression);
    }

    /// <summary>
    /// Extends IExecutor with GetDefineId; every action interface below derives from this one.
    /// </summary>
    public interface IExecutorActor : IExecutor
    {
        int GetDefineId();
    }

    /// <summary>
    /// Returns the comparison result and also reports, through the out flag, whether execution can
    /// finish.
    /// </summary>
    public interface IEqualDirect : IExecutorActor
    {
        bool EqualDirect(int leftTarget, int direction, out bool canFinished);
    }

    public interface IExecutorAttack : IExecutorActor
    {
        ErrorCode OnExecuteAttack();
    }

    public interface IExecutorFace : IExecutorActor
    {
        ErrorCode OnExecuteFace(int direction);
    }

    public interface IExecutorMove : IExecutorActor
    {
        ErrorCode OnExecuteMove(int stepCount);
    }

    public interface IExecutorPress : IExecutorActor
    {
        ErrorCode OnExecutePress();
    }

    public interface IExecutorPush : IExecutorActor
    {
        ErrorCode OnExecutePush();
    }

    public interface IExecutorTurn : IExecutorActor
    {
        ErrorCode OnExecuteTurn(int turnDirection);
    }

    public interface IExecutorWait : IExecutorActor
    {
        ErrorCode OnExecuteWait(int waitTime);
    }

    /// <summary>
    /// Receives the evaluated condition and the finish flag as arguments and returns an ErrorCode.
    /// </summary>
    public interface IExecutorWaitUntil : IExecutorActor
    {
        ErrorCode OnExecuteWaitUntil(bool conditionTrue, bool canFinished);
    }

    public interface IExecutorWhile : IExecutorActor
    {
        ErrorCode OnExecuteWhile();
    }
}
