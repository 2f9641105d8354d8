/*
 * Maps each field key in a JSON form layout to a label built from the text components and panel
 * titles placed before it. GetFields reads the layout as a list of Component and passes each
 * top-level entry to GetName, which recurses into child components while carrying the label built
 * so far. A leaf takes the text of its earlier siblings; a container's children also take
 * expansion panel titles and the text that precedes the container itself. Label parts are joined
 * with " - ", and keys containing a hyphen are left out.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ALDANIX.Business.SupportClasses
{
   public  class FormParser
    {
       public class Options
       {
           public int spacing { get; set; }

           public string title { get; set; }

           public bool defaultExpanded { get; set; }

           public string align { get; set; }

           public string color { get; set; }

           public bool gutterBottom { get; set; }

           public bool noWrap { get; set; }

           public bool paragraph { get; set; }

           public string variant { get; set; }

           public string value { get; set; }
           
       }

       public class Size
       {
           public int xs { get; set; }

           public int? md { get; set; }
           public int? sm { get; set; }

       }

       public class Component
        {
            public string key { get; set; }

            public string type { get; set; }

            public List<Component> components { get; set; }

            public Options options { get; set; }

            public Size size { get; set; }
        }

        public class Root
        {
            public string key { get; set; }

            public string type { get; set; }

            public Options options { get; set; }

            public List<Component> components { get; set; }
        }

       /// <summary>
       /// formString must be a JSON array of components; a JSON null deserializes to null and the
       /// loop then throws. Example: [text Patient, container with children [text Info, field dob]]
       /// gives dob the label Patient - Info, the Info text the label Patient, and the Patient text
       /// an empty label.
       /// </summary>
       public Dictionary<string,string> GetFields(string formString)
       {
           var form = JsonConvert.DeserializeObject<List<Component>>(formString);
           Dictionary<string, string> result = new Dictionary<string, string>();
           string name = "";
           foreach (var component in form)
           {
              GetName(name,component,form, result);
           }
           return result;
       }

       private string GetName(string name,Component component, List<Component> subComponents,Dictionary<string,string> result)
       {
            // Leaf case: the sibling walk stops at the component itself, found by reference, so
            // only earlier text siblings add to the label; a text sibling without options throws
            // here.
            if (component.components == null || component.components.Count == 0)
            {
                foreach (var sub in subComponents)
                {
                    if (sub == component)
                    {
                        break;
                    }
                    if (sub.type == "text")
                    {
                        if (string.IsNullOrEmpty(name))
                        {
                            name = sub.options.value;
                        }
                        else
                        {
                            name = name + " - " + sub.options.value;
                        }
                    }
                }

                // Keys containing a hyphen get no entry, a repeated key keeps the label from its
                // last visit, and a null key throws.
                if (!component.key.Contains("-"))
                {
                    result[component.key] = name;
                }

                return name;
            }

            string sectionName = "";
            foreach (var comp in component.components)
            {
                // The label restarts from the inherited name for each child, so one child's panel
                // title does not carry into the next child.
                sectionName = name??"";
                if (comp.type == "expansionPanel")
                {
                    if (string.IsNullOrEmpty(sectionName))
                    {
                        sectionName = comp.options.title;
                    }
                    else
                    {
                        sectionName = sectionName + " - " + comp.options.title;
                    }
                }

                // This walk covers the siblings before the container, not before the child, so
                // text placed beside the container prefixes every label beneath it.
                foreach ( var sub in subComponents)
                {
                    if (sub == component)
                    {
                        break;
                    }
                    if (sub.type == "text")
                    {
                        if (string.IsNullOrEmpty(sectionName))
                        {
                            sectionName = sub.options.value;
                        }
                        else
                        {
                            sectionName = sectionName + " - " + sub.options.value;
                        }
                    }
                }
                GetName(sectionName, comp,component.components, result);
            }

            return sectionName;

        }
    }
}
