using System.Threading.Tasks;
// SKELETON (issue 6): members from the callers; behaviour still to be written.
namespace ElreRel
{
    public static class UpdateUtils
    {
        public static void Init(string appStoreId) { }
        public static Task<string> GetAppStoreVersionAsync() => Task.FromResult("");
        public static void UpdateNewVersion(string url) { }
        public static void OpenURL(string url) { }
    }
}
