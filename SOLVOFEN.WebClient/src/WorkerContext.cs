/*
 * A per-worker key/value bag, registered in a static table under a new GUID. Workers create one at
 * start, store values that the plugin hooks read, and remove it in their finally block. Only
 * creation and disposal touch the shared table; a context's values are not locked.
 */
using System;
using System.Collections.Generic;

namespace SOLVOFEN.WebClient
{
    public sealed class WorkerContext
    {
        /// <summary>
        /// Separate workers create and dispose contexts from their own threads, so every change of
        /// this shared table holds its lock.
        /// </summary>
        private static readonly Dictionary<Guid, WorkerContext> _contexts = new Dictionary<Guid, WorkerContext>();

        private readonly Dictionary<string, object> _values =
            new Dictionary<string, object>();

        private WorkerContext()
        {
            ID = Guid.NewGuid();
        }

        public Guid ID { get; private set; }

        public void SetValue(string key, object value)
        {
            _values[key] = value;
        }

        public object GetValue(string key)
        {
            // A missing key gives null.
            _values.TryGetValue(key, out var value);

            return value;
        }

        public T GetValue<T>(string key)
        {
            _values.TryGetValue(key, out var value);

            // A missing key with a value-type T throws on unboxing null, and a stored value of
            // another type throws InvalidCastException.
            return (T)value;
        }

        public static WorkerContext CreateContext()
        {
            var context = new WorkerContext();

            lock (_contexts)
            {
                _contexts[context.ID] = context;
            }

            return context;
        }

        public static void DisposeContext(WorkerContext context)
        {
            lock (_contexts)
            {
                // Removing an ID not in the table does nothing; the context object stays usable
                // after removal.
                _contexts.Remove(context.ID);
            }
        }
    }
}
