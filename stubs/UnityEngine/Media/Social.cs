// Stand-in for the Unity engine (UnityEngine.Social, UnityEngine.SocialPlatforms and GameCenter): written from the
// project's callers. There is no Game Center here: the local user is never authenticated, and every report or
// load answers failure.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform s_active;

        public static ISocialPlatform Active
        {
            get
            {
                if (s_active == null)
                    s_active = new SocialPlatforms.Impl.UnavailablePlatform();
                return s_active;
            }
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        public string id
        {
            get { return "0"; }
        }

        public bool authenticated
        {
            get { return false; }
        }

        public void Authenticate(Action<bool> callback)
        {
            if (callback != null)
                callback(false);
        }
    }

    // The platform used when none is set: nobody signs in and nothing is reported.
    public class UnavailablePlatform : ISocialPlatform
    {
        readonly LocalUser m_user = new LocalUser();

        public ILocalUser localUser
        {
            get { return m_user; }
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null)
                callback(false);
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
}
