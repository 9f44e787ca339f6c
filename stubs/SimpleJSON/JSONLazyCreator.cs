// Stand-in for the SimpleJSON library: what a missing index or key reads as.
namespace SimpleJSON
{
    public class JSONLazyCreator : JSONNode
    {
        public JSONLazyCreator(JSONNode aParent)
        {
        }

        public JSONLazyCreator(JSONNode aParent, string aKey)
        {
        }
    }
}
