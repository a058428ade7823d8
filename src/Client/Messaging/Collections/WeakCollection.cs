using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Client.Messaging.Collections
{
    /// <summary>
    /// A collection that uses weak references internally. Allows
    /// objects to be garbage collected when they are no longer needed.
    /// </summary>
    /// <typeparam name="T">A class type that can be weakly referenced.</typeparam>
    internal class WeakCollection<T> : IDisposable
        where T : class, new()
    {
        #region Constructor, destructor

        /// <summary>
        /// Runs Collected after each GcNotification.GcDone to purge dead entries. Dispose must
        /// unhook it, since the static event otherwise keeps this collection reachable.
        /// </summary>
        internal WeakCollection()
        {
            GcNotification.GcDone += Collected;
        }

        public void Dispose()
        {
            GcNotification.GcDone -= Collected;
        }

        #endregion Constructor, destructor

        #region Public methods

        /// <summary>
        /// Gets all values stored in this collection.
        /// </summary>
        internal IEnumerable<T> Values
        {
            // This is lazy: each enumeration reads the dictionary live. Adding or removing entries
            // while iterating throws InvalidOperationException.
            get { return this._references.Values.Where(v => v.IsAlive).Select(v => v.Target); }
        }

        /// <summary>
        /// Determines whether a value is contained in the collection based on the
        /// value's GetHashCode() result. It is faster to do a lookup if the hashcode
        /// is known instead of have to retrieve it each time.
        /// </summary>
        /// <param name="objectHashCode"></param>
        /// <returns></returns>
        internal bool Contains(int objectHashCode)
        {
            return this._references.ContainsKey(objectHashCode);
        }

        /// <summary>
        /// Determines whether a value is contained in the collection.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        internal bool Contains(T obj)
        {
            // Membership is by hash code only, so any object with the same GetHashCode counts as
            // contained.
            return this._references.ContainsKey(obj.GetHashCode());
        }

        /// <summary>
        /// Gets the value of the specified key in the dictionary based on its hashcode. Allows
        /// faster lookups if the hashcode is known.
        /// </summary>
        /// <param name="objectHashCode"></param>
        /// <returns></returns>
        internal T Get(int objectHashCode)
        {
            return this[objectHashCode];
        }

        /// <summary>
        /// Adds the specified object to collection.
        /// </summary>
        /// <param name="obj"></param>
        internal void Add(T obj)
        {
            // Dictionary.Add throws ArgumentException when an entry with the same hash code
            // exists. SubscriptionList checks Contains first.
            this._references.Add(obj.GetHashCode(), new WeakReference<T>(obj));
        }

        /// <summary>
        /// Removes the specified object from the collection
        /// </summary>
        /// <param name="obj"></param>
        internal void Remove(T obj)
        {
            // Removes whatever entry has this hash code, whether it is alive or dead.
            this._references.Remove(obj.GetHashCode());
        }

        /// <summary>
        /// Removes the object with the specified key in the hashcode from the dictionary
        /// </summary>
        /// <param name="objectHashCode"></param>
        internal void Remove(int objectHashCode)
        {
            this._references.Remove(objectHashCode);
        }

        /// <summary>
        /// Clears all items from the collection.
        /// </summary>
        internal void Clear()
        {
            this._references.Clear();
        }


        /// <summary>
        /// Gets the value of the specified key if it exists in the dictionary. If not
        /// null is returned.
        /// </summary>
        /// <param name="objectHashCode"></param>
        /// <returns></returns>
        internal T this[int objectHashCode]
        {
            get
            {
                // Returns null both for unknown keys and for targets that were already collected.
                if (this._references.ContainsKey(objectHashCode) == false) { return null; }

                WeakReference<T> weakReference = this._references[objectHashCode];
                if (weakReference.IsAlive == false)
                {
                    // Reading a dead entry also removes it, so this getter can change the
                    // collection.
                    this._references.Remove(objectHashCode);

                    return null;
                }

                return weakReference.Target;
            }
        }

        /// <summary>
        /// Counts the number of active references within the collection.
        /// </summary>
        internal long ActiveCount
        {
            // Counts only live targets. Dead entries still awaiting removal are skipped, so this
            // can be lower than the dictionary size.
            get { return this._references.LongCount(r => r.Value.IsAlive); }
        }
        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Method that is called after a garbage collection occurs. Clears out
        /// all items in the collection that are no longer needed.
        /// </summary>
        /// <param name="generation"></param>
        private void Collected(Int32 generation)
        {
            // Copied to an array first, because removing from a dictionary while enumerating it
            // throws.
            KeyValuePair<Int32, WeakReference<T>>[] deadReferences =
                this._references.Where(r => r.Value.IsAlive == false).ToArray();
            for (Int32 index = 0; index < deadReferences.Length; index++)
                this._references.Remove(deadReferences[index].Key);
        }

        #endregion Private methods

        #region Private properties

        private readonly Dictionary<Int32, WeakReference<T>> _references =
            new Dictionary<Int32, WeakReference<T>>();

        #endregion Private properties
    }


    /// <summary>
    /// A cousin of the regular <see cref="WeakReference"/> class, that allows accessing the <see cref="Target"/>
    /// in a strongly typed way.
    /// </summary>
    /// <typeparam name="T">The type of the target object.</typeparam>
    internal class WeakReference<T> : WeakReference
        where T : class
    {
        /// <summary>
        /// Gets or sets the target object (the object the current <see cref="WeakReference"/> object refers to; null if the object has been garbage collected.)
        /// </summary>
        public new T Target
        {
            // as T yields null once the target has been collected.
            get { return base.Target as T; }
            set { base.Target = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WeakReference{T}"/> class, referencing the specified object.
        /// </summary>
        /// <param name="target">The object to refer to.</param>
        internal WeakReference(T target)
            : base(target)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WeakReference{T}"/> class, referencing the
        /// specified object and using the specified resurrection tracking.
        /// </summary>
        /// <param name="target">An object to track.</param>
        /// <param name="trackResurrection">Indicates when to stop tracking the object. If true,
        /// the object is tracked after finalization; if false, the object is only tracked until
        /// finalization.</param>
        internal WeakReference(T target, bool trackResurrection)
            : base(target, trackResurrection)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WeakReference{T}"/> class, using deserialized data from the specified serialization and stream objects.
        /// </summary>
        /// <param name="info">A SerializationInfo object containing the information required to serialize the new <see cref="WeakReference"/> object.</param>
        /// <param name="context">An object describing the source and destination of the serialized stream specified by info.</param>
        protected WeakReference(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
