/*
 * Wraps a dictionary so every read and write runs under a reader-writer lock: several threads can
 * look up values at once, while writes are exclusive. The class also owns its disposable values.
 * Overwriting a key disposes the old value, and disposing the dictionary disposes every stored
 * value that implements IDisposable. Remove and Clear drop entries without disposing them.
 */
namespace WeldeRio.TinyIoC
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    public class SafeDictionary<TKey, TValue> : IDisposable
    {
        private readonly Dictionary<TKey, TValue> _Dictionary = new Dictionary<TKey, TValue>();

        public TValue this[TKey key]
        {
            set
            {
                this._padlock.EnterWriteLock();

                try
                {
                    if (this._Dictionary.TryGetValue(key, out TValue current))
                    {
                        if (current is IDisposable disposable)
                        {
                            disposable.Dispose();
                        }
                    }

                    this._Dictionary[key] = value;
                }
                finally { this._padlock.ExitWriteLock(); }
            }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            this._padlock.EnterReadLock();

            try
            {
                return this._Dictionary.TryGetValue(key, out value);
            }
            finally { this._padlock.ExitReadLock(); }
        }

        public bool Remove(TKey key)
        {
            this._padlock.EnterWriteLock();

            try
            {
                return this._Dictionary.Remove(key);
            }
            finally { this._padlock.ExitWriteLock(); }
        }

        public void Clear()
        {
            this._padlock.EnterWriteLock();

            try { this._Dictionary.Clear(); }
            finally { this._padlock.ExitWriteLock(); }
        }

        public IEnumerable<TKey> Keys
        {
            get
            {
                this._padlock.EnterReadLock();

                // Returns a copied list, so callers can enumerate it after the read lock is
                // released even while other threads write.
                try { return new List<TKey>(this._Dictionary.Keys); }
                finally { this._padlock.ExitReadLock(); }
            }
        }

        /// <summary>
        /// The lock uses the default no-recursion policy, so a stored value whose Dispose calls
        /// back into this dictionary on the same thread throws LockRecursionException.
        /// </summary>
        private readonly ReaderWriterLockSlim _padlock = new ReaderWriterLockSlim();

        public void Dispose()
        {
            this._padlock.EnterWriteLock();
            try
            {
                // Disposed values stay in the dictionary afterwards.
                foreach (var item in this._Dictionary.Values.Where(item => item is IDisposable).Select(item => item as IDisposable))
                {
                    item.Dispose();
                }
            }
            finally
            {
                this._padlock.ExitWriteLock();
            }

            GC.SuppressFinalize(this);
        }
    }
}
