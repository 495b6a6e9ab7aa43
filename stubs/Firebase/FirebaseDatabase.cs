// Stand-in for the Firebase Realtime Database client: references, queries, snapshots and
// transactions over the local JSON tree in DatabaseStore. Every task is returned already completed.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        private FirebaseDatabase()
        {
        }

        public DatabaseReference RootReference
        {
            get { return new DatabaseReference(new string[0]); }
        }

        public DatabaseReference GetReference(string path)
        {
            return new DatabaseReference(DatabaseStore.Split(path));
        }
    }

    public class Query
    {
        internal readonly string[] Path;

        internal Query(string[] path)
        {
            Path = path;
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            try
            {
                return Task.FromResult(new DataSnapshot(DatabaseStore.Read(Path)));
            }
            catch (System.Exception e)
            {
                return Task.FromException<DataSnapshot>(e);
            }
        }

        // Ordering is not kept: the query reads the same data as before.
        public Query OrderByChild(string path)
        {
            return new Query(Path);
        }
    }

    public class DatabaseReference : Query
    {
        internal DatabaseReference(string[] path) : base(path)
        {
        }

        public DatabaseReference Child(string path)
        {
            return new DatabaseReference(DatabaseStore.Combine(Path, path));
        }

        public Task SetValueAsync(object value)
        {
            try
            {
                DatabaseStore.Write(Path, value);
                return Task.CompletedTask;
            }
            catch (System.Exception e)
            {
                return Task.FromException(e);
            }
        }

        // Runs the handler at once on a copy of the current value and writes the result when it succeeds.
        public Task<DataSnapshot> RunTransaction(System.Func<MutableData, TransactionResult> handler)
        {
            try
            {
                // Firebase may run a transaction handler several times, often first with a null or
                // cached value and again once the server answers; here it runs exactly once, on
                // the stored value.
                TransactionResult result = handler(new MutableData(DatabaseStore.Read(Path)));
                DatabaseStore.Write(Path, result.Data.Value);
                return Task.FromResult(new DataSnapshot(result.Data.Value));
            }
            catch (System.Exception e)
            {
                return Task.FromException<DataSnapshot>(e);
            }
        }
    }

    public class DataSnapshot
    {
        private readonly object value;

        internal DataSnapshot(object value)
        {
            this.value = value;
        }

        // A fresh copy on every read, null when absent.
        public object Value
        {
            get { return DatabaseStore.Normalize(value); }
        }

        public DataSnapshot Child(string path)
        {
            return new DataSnapshot(DatabaseStore.Find(value, DatabaseStore.Split(path), 0));
        }
    }

    public class MutableData
    {
        private object value;

        internal MutableData(object value)
        {
            this.value = value;
        }

        // Setting copies the value into the client's shape (maps, lists, long, double, string, bool).
        public object Value
        {
            get { return value; }
            set { this.value = DatabaseStore.Normalize(value); }
        }

        public long ChildrenCount
        {
            get
            {
                if (value is Dictionary<string, object> map)
                {
                    return map.Count;
                }
                if (value is List<object> list)
                {
                    long count = 0;
                    foreach (object item in list)
                    {
                        if (item != null)
                        {
                            count++;
                        }
                    }
                    return count;
                }
                return 0;
            }
        }
    }

    public class TransactionResult
    {
        internal readonly MutableData Data;

        private TransactionResult(MutableData data)
        {
            Data = data;
        }

        public static TransactionResult Success(MutableData data)
        {
            return new TransactionResult(data);
        }
    }
}
