// Stand-in for Firebase Auth (a sign-in service): anonymous sign-in makes a new user with a new
// id, a profile update sets its display name, and the signed-in user is kept in a file of the
// app's data folder, so a restart finds it again as on a device. Its tasks finish off the main
// thread; ContinueWithOnMainThread hands a continuation to the engine's main thread.
using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Auth
{
    public class UserProfile
    {
        public string DisplayName { get; set; }
    }

    public class FirebaseUser
    {
        public string UserId { get; set; }
        public string DisplayName { get; set; }

        public Task UpdateUserProfileAsync(UserProfile profile)
        {
            return Task.Run(() =>
            {
                DisplayName = profile.DisplayName;
                FirebaseAuth.Save(this);
            });
        }
    }

    public class FirebaseAuth
    {
        static FirebaseAuth defaultInstance;

        public FirebaseUser CurrentUser { get; private set; }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "firebase-auth.json"); } }

        public static FirebaseAuth DefaultInstance
        {
            get
            {
                if (defaultInstance == null)
                {
                    defaultInstance = new FirebaseAuth();
                    if (File.Exists(FilePath)) defaultInstance.CurrentUser = JsonSerializer.Deserialize<FirebaseUser>(File.ReadAllText(FilePath));
                }
                return defaultInstance;
            }
        }

        internal static void Save(FirebaseUser user)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(user));
        }

        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            return Task.Run(() =>
            {
                FirebaseUser user = new FirebaseUser { UserId = Guid.NewGuid().ToString("N").Substring(0, 28), DisplayName = "" };
                Save(user);
                CurrentUser = user;
                return user;
            });
        }
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
        {
            return task.ContinueWith(t => Engine.Post(() => continuation(t)));
        }

        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            return task.ContinueWith(t => Engine.Post(() => continuation(t)));
        }
    }
}
