/*
 * Base item read from JSON. Its name comes from the Name field, or is default when that field is
 * not a string, and it serves as the ID unless a subclass overrides it. ToJSON returns an empty
 * object.
 */
using System;

namespace MiroLor
{
    public class ModelItem<TMODELITEM> : Model where TMODELITEM : ModelItem<TMODELITEM>
    {
        public ModelItem() { }
        public virtual string ID { get { return name; } }
        public string name { get; protected set; }
        public virtual void FromJSON(JSONObject jo)
        {
            name = jo["Name"].IsString ? jo["Name"].str : "default";
        }
        public virtual JSONObject ToJSON()
        {
            JSONObject jo = new JSONObject(JSONObject.Type.OBJECT);
            jo.Bake();
            return jo;
        }
    }
}
