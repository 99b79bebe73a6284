// Stand-in for the KJson library (a renamed LitJson) used by the framework's KJson interfaces: KJson.JsonWriter hands on to the LitJson package's JsonWriter.
using System.IO;
using System.Text;

namespace KJson
{
    public class JsonWriter : LitJson.JsonWriter
    {
        public JsonWriter()
        {
        }
    }
}
