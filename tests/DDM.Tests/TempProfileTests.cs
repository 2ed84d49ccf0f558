using DorreTia.Utility;

namespace DDM.Tests
{
    /// <summary>
    /// Tests whose settings files go to a folder of their own: the user's data folder is a fresh
    /// temporary one for each test and is set back and removed after it.
    /// </summary>
    public abstract class TempProfileTests : IDisposable
    {
        protected readonly string _profile = Path.Combine(Path.GetTempPath(), "ddm-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string _savedProfile = ProgramDataHandler.UserProfilePth;

        protected TempProfileTests()
        {
            ProgramDataHandler.UserProfilePth = _profile;
        }

        public virtual void Dispose()
        {
            ProgramDataHandler.UserProfilePth = _savedProfile;
            if (Directory.Exists(_profile))
                Directory.Delete(_profile, true);
        }
    }
}
