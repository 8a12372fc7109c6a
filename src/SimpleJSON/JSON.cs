/*
 * Static entry point forwarding JSON text to JSONNode.Parse.
 */
namespace SimpleJSON {
    public static class JSON {
        public static JSONNode Parse(string aJSON) {
            return JSONNode.Parse(aJSON);
        }
    }
}
