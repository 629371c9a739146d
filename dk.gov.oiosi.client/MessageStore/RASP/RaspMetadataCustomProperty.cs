/*
 * Holds one string key/value pair that XmlSerializer writes as Key and Value child elements, not
 * as attributes.
 */
using System.Xml.Serialization;

namespace dk.gov.oiosi.client.MessageStore.RASP
{
    public class RaspMetadataCustomProperty
    {
        private string _key;
        private string _value;
        
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor; both fields stay null until
        /// the setters run.
        /// </summary>
        public RaspMetadataCustomProperty ()
        {
            
        }
        
        public RaspMetadataCustomProperty (string key, string value)
        {
            _key = key;
            _value = value;
        }
        
        /// <summary>
        /// With no name given, the element takes the property's name.
        /// </summary>
        [XmlElement]
        public string Key {
            get { return _key; }
            set { _key = value; }
        }
        
        [XmlElement]
        public string Value {
            get { return _value; }
            set { _value = value; }
        }
    }
}
