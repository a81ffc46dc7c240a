// Stand-in for MoPub's MoPubInternal.ThirdParty.MiniJSON.Json (a stand-in, written from the game's calls): Serialize over Newtonsoft.Json.
using Newtonsoft.Json;

namespace MoPubInternal.ThirdParty.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
