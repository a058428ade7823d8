/*
 * Defines the JSON-backed records that describe a level's command types and their starting values.
 * TypeBaseData carries only an integer type and a GetList hook that returns null. Each subclass
 * adds a cmdList of a different element type (ints, strings, function descriptions or raw objects)
 * and overrides GetList to expose it as a List<object>. The parsing subclasses read cmdList first
 * and then call base.Parse, which reads type, so one JSON object fills both. FuncInitData and
 * FuncParamInitData describe a function name together with its typed, named parameters.
 */
using Client.Framework;
using LitJson;
using System;
using System.Collections.Generic;

namespace Client.Game.Map
{
    [Serializable]
    public class TypeBaseData : MJson
    {
        public int type;
        /// <summary>
        /// 0 is the type an instance has until Parse or the other constructor sets it.
        /// </summary>
        public TypeBaseData()
        {
            type = 0;
        }

        public TypeBaseData(int type)
        {
            this.type = type;
        }

        /// <summary>
        /// Callers must handle null, because the base class and any subclass without an override
        /// have no list to give.
        /// </summary>
        public virtual List<object> GetList()
        {
            return null;
        }

        public override void Parse(JsonData jd)
        {
            if (jd == null)
            {
                // A null jd is logged and returns before base.Parse, so type keeps its constructor
                // value.
                LogManager.LogError("TypeBaseData parse error. jd is null. ");
                return;
            }
            try
            {
                Parse(jd, "type", ref type);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
            }

            base.Parse(jd);
        }
    }

    public class CmdTypeAllData : TypeBaseData
    {
        public List<object> cmdList;

        public CmdTypeAllData()
        {
            cmdList = new List<object>();
        }

        public CmdTypeAllData(int type) : base(type)
        {
            cmdList = new List<object>();
        }

        /// <summary>
        /// Returns the live cmdList itself, so changes made through the result change this object.
        /// There is no Parse override, so JSON fills only type.
        /// </summary>
        public override List<object> GetList()
        {
            return cmdList;
        }
    }

    [Serializable]
    public class CmdTypeInitData : TypeBaseData
    {
        public List<int> cmdList;

        public CmdTypeInitData()
        {
            cmdList = new List<int>();
        }

        public CmdTypeInitData(int type) : base(type)
        {
            cmdList = new List<int>();
        }

        public override void Parse(JsonData jd)
        {
            if (jd == null)
            {
                LogManager.LogError("CmdTypeInitData parse error. jd is null. ");
                return;
            }
            try
            {
                Parse(jd, "cmdList", ref cmdList);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
            }

            base.Parse(jd);
        }

        public override List<object> GetList()
        {
            // ConvertAll builds a new list of boxed ints on each call, so adding to the result
            // does not touch cmdList.
            return cmdList.ConvertAll(i => i as object);
        }
    }

    [Serializable]
    public class CmdVariateInitData : TypeBaseData
    {
        public List<string> cmdList;

        public CmdVariateInitData()
        {
            cmdList = new List<string>();
        }

        public CmdVariateInitData(int type) : base(type)
        {
            cmdList = new List<string>();
        }

        public override void Parse(JsonData jd)
        {
            if (jd == null)
            {
                LogManager.LogError("CmdTypeInitData parse error. jd is null. ");
                return;
            }
            try
            {
                Parse(jd, "cmdList", ref cmdList);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
            }

            base.Parse(jd);
        }

        public override List<object> GetList()
        {
            // As with the int version, the result is a new list, while the strings themselves are
            // shared.
            return cmdList.ConvertAll(i => i as object);
        }
    }

    [Serializable]
    public class CmdFuncInitData : TypeBaseData
    {
        public List<FuncInitData> cmdList;

        public CmdFuncInitData()
        {
            cmdList = new List<FuncInitData>();
        }

        public CmdFuncInitData(int type) : base(type)
        {
            cmdList = new List<FuncInitData>();
        }

        public override void Parse(JsonData jd)
        {
            if (jd == null)
            {
                LogManager.LogError("CmdTypeInitData parse error. jd is null. ");
                return;
            }
            try
            {
                Parse(jd, "cmdList", ref cmdList);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
            }

            base.Parse(jd);
        }
        public override List<object> GetList()
        {
            // The new list holds the same FuncInitData instances, so editing an element through it
            // does change the element in cmdList.
            return cmdList.ConvertAll(i => i as object);
        }
    }

    [Serializable]
    public class FuncInitData : MJson
    {
        public string funcName;

        public List<FuncParamInitData> param;

        /// <summary>
        /// Both constructors create an empty param list, so callers can add parameters without a
        /// null check.
        /// </summary>
        public FuncInitData()
        {
            funcName = string.Empty;
            param = new List<FuncParamInitData>();
        }

        public FuncInitData(string funcName)
        {
            this.funcName = funcName;
            this.param = new List<FuncParamInitData>();
        }

        public override void Parse(JsonData jd)
        {
            if (jd == null)
            {
                LogManager.LogError("FuncInitData parse error. jd is null. ");
                return;
            }
            try
            {
                // The function name is stored under the JSON key "type", not "funcName".
                Parse(jd, "type", ref funcName);
                Parse(jd, "param", ref param);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
            }

            base.Parse(jd);
        }
    }

    [Serializable]
    public class FuncParamInitData : MJson
    {
        public int type;
        public string paramName;
        public FuncParamInitData()
        {
            type = 0;
            paramName = String.Empty;
        }

        public FuncParamInitData(int type)
        {
            this.type = type;
            paramName = String.Empty;
        }

        /// <summary>
        /// Uses the same handling as the other records: a null jd skips base.Parse, and an
        /// exception keeps whatever was read before it.
        /// </summary>
        public override void Parse(JsonData jd)
        {
            if (jd == null)
            {
                LogManager.LogError("FuncParamInitData parse error. jd is null. ");
                return;
            }
            try
            {
                Parse(jd, "type", ref type);
                Parse(jd, "paramName", ref paramName);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
            }

            base.Parse(jd);
        }
    }
}
