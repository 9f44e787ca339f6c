// Stand-in for the Firebase SDK core: the app object, its dependency check, and the editor database-URL setting.
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther,
    }

    public sealed class FirebaseApp
    {
        private static FirebaseApp _defaultInstance;

        public static FirebaseApp DefaultInstance
        {
            get { return _defaultInstance ?? (_defaultInstance = new FirebaseApp()); }
        }

        public static DependencyStatus CheckDependencies()
        {
            // Always Available here. The real check on Android can report missing or outdated
            // Google Play services.
            return DependencyStatus.Available;
        }

        public static Task<DependencyStatus> FixDependenciesAsync()
        {
            return Task.FromResult(CheckDependencies());
        }
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string url)
        {
            Debug.Log("Firebase SetEditorDatabaseUrl " + url + " (never contacted)");
        }
    }
}
