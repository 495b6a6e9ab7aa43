// Stand-in for the Firebase app object and its Unity editor extension: only remembers the database url.
namespace Firebase
{
    public sealed class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();

        internal string DatabaseUrl;

        private FirebaseApp()
        {
        }
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string url)
        {
            app.DatabaseUrl = url;
        }
    }
}
