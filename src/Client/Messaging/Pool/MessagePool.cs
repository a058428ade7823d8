/*
 * Stores named FIFO queues of string messages. PoolManager keeps a static dictionary from pool key
 * to MessagePool and forwards each call to the matching pool. Adding a message or changing
 * capacity creates the pool on demand, while reads, counts and clears give null, -1 or nothing for
 * an unknown key. A pool may be bounded, and adding past its limit drops the oldest messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Client.Messaging.Pool
{
    internal class MessagePool
    {
        internal MessagePool()
        {
            this._messages = new Queue<string>();
        }

        internal MessagePool(int maxMessageCount)
            : this()
        {
            this._maxSize = maxMessageCount;
        }

        private readonly Queue<string> _messages;

        internal int MessageCount
        {
            get { return this._messages.Count; }
        }

        /// <summary>
        /// A value of zero or less means unbounded; the parameterless constructor and
        /// CreatePool(key) both leave the pool unbounded.
        /// </summary>
        private int _maxSize = -1;

        internal void AddMessage(string message)
        {
            if (this._messages.Count == int.MaxValue) { this._messages.Dequeue(); }

            this._messages.Enqueue(message);

            if (this._maxSize <= 0) { return; }

            // With a limit of 3 and [a, b, c] queued, adding d enqueues it and then removes a,
            // leaving [b, c, d].
            while (this._messages.Count > this._maxSize && this._messages.Count > 0)
                this._messages.Dequeue();

            this._messages.TrimExcess();
        }

        internal void ChangeCapacity(int capacity)
        {
            // Clamped to at least 1, so once set, a pool cannot return to unbounded through this
            // method.
            this._maxSize = Math.Max(capacity, 1);

            while (this._messages.Count > this._maxSize && this._messages.Count > 0)
                this._messages.Dequeue();
        }

        internal string GetNextMessage()
        {
            // An empty pool returns null rather than throwing.
            if (this._messages.Count <= 0) { return null; }

            return this._messages.Dequeue();
        }

        internal void Empty()
        {
            this._messages.Clear();
        }
    }

    public static class PoolManager
    {
        private static readonly Dictionary<string, MessagePool> Pools;

        public static int PoolCount
        {
            get { return Pools.Count; }
        }

        public static long GlobalMessageCount
        {
            get
            {
                if (PoolCount == 0) { return 0; }

                // Counts are widened to long, so the sum across pools cannot overflow int.
                return Pools.Sum(p => (long)p.Value.MessageCount);
            }
        }

        public static System.Collections.ObjectModel.ReadOnlyCollection<String> CurrentPoolKeys
        {
            // Returns a snapshot, so later pool changes do not alter it.
            get { return Pools.Select(p => p.Key).ToList().AsReadOnly(); }
        }

        static PoolManager()
        {
            Pools = new Dictionary<string, MessagePool>();
        }

        public static void ClearPools()
        {
            // Empties every pool but keeps them registered; RemoveAllPools drops the pools
            // themselves.
            foreach (MessagePool pool in Pools.Values)
                pool.Empty();
        }

        public static void ClearPool(string poolKey)
        {
            MessagePool pool = GetPool(poolKey, false);
            if (pool != null)
                pool.Empty();
        }

        public static AddPoolResult CreatePool(string poolKey)
        {
            // A capacity of zero makes the new pool unbounded.
            return CreatePool(poolKey, 0);
        }

        public static AddPoolResult CreatePool(string poolKey, int maxMessages)
        {
            // An existing pool is left unchanged, and its capacity is not updated to maxMessages.
            if (Pools.ContainsKey(poolKey)) { return AddPoolResult.PoolKeyAlreadyExists; }

            try
            {
                Pools.Add(poolKey, new MessagePool(maxMessages));

                return AddPoolResult.Success;
            }
            catch
            {
                return AddPoolResult.PoolKeyAlreadyExists;
            }
        }

        public static void RemovePool(string poolKey)
        {
            if (Pools.ContainsKey(poolKey)) { Pools.Remove(poolKey); }
        }

        public static bool PoolExists(string key)
        {
            return Pools.ContainsKey(key);
        }

        public static bool AddMessage(string poolKey, string message)
        {
            // Creates an unbounded pool for an unknown key, so this never returns false.
            MessagePool pool = GetPool(poolKey, true);
            pool.AddMessage(message);
            return true;
        }

        public static string GetNextMessage(string poolKey)
        {
            MessagePool pool = GetPool(poolKey, false);
            return pool != null ? pool.GetNextMessage() : null;
        }

        public static void RemoveAllPools()
        {
            Pools.Clear();
        }

        public static int GetMessageCount(string poolKey)
        {
            MessagePool pool = GetPool(poolKey, false);
            // -1 tells a missing pool apart from an existing empty one, which returns 0.
            return pool != null ? pool.MessageCount : -1;
        }

        public static void ChangeCapacity(string poolKey, int capacity)
        {
            MessagePool pool = GetPool(poolKey, true);
            pool.ChangeCapacity(capacity);
        }

        private static MessagePool GetPool(string poolKey, bool createIfNotExists)
        {
            if (PoolExists(poolKey) == false)
            {
                if (createIfNotExists == false) { return null; }

                MessagePool newPool = new MessagePool();
                Pools.Add(poolKey, newPool);
                return newPool;
            }

            return Pools[poolKey];
        }
    }
}
