/*
 * Defines XmlSerializer classes for a nested message: a root with header parameters, a body and an
 * errors element. The body holds one transaction, the transaction one system, the system one
 * entity, and the entity its actions, fields and children. Every class is bound to the same XML
 * namespace, so elements in any other namespace are not mapped onto these types. Element and
 * attribute names come from the property names, so renaming a property changes the XML it reads
 * and writes. Each property just stores its value in a private backing field.
 */
using System.Xml.Serialization;

namespace ALDANIX.PelnoTix
{
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.thermo.com/informatics/xmlns/limsml/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.thermo.com/informatics/xmlns/limsml/1.0", IsNullable = false)]
    public class limsml
    {

        /// <summary>
        /// XmlArrayItem maps this to a header wrapper element whose parameter children each become
        /// one array entry. With IsNullable false, a null entry is not written as a nil element,
        /// and a missing header leaves the field null.
        /// </summary>
        private limsmlParameter[] headerField;

        /// <summary>
        /// A null body is left out when writing, because reference members are not written as nil
        /// unless marked nullable.
        /// </summary>
        private limsmlBody bodyField;

        /// <summary>
        /// Typed as object, so no class from this file is bound to the content of the errors
        /// element.
        /// </summary>
        private object errorsField;

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("parameter", IsNullable = false)]
        public limsmlParameter[] header
        {
            get
            {
                return this.headerField;
            }
            set
            {
                this.headerField = value;
            }
        }

        /// <remarks/>
        public limsmlBody body
        {
            get
            {
                return this.bodyField;
            }
            set
            {
                this.bodyField = value;
            }
        }

        /// <remarks/>
        public object errors
        {
            get
            {
                return this.errorsField;
            }
            set
            {
                this.errorsField = value;
            }
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.thermo.com/informatics/xmlns/limsml/1.0")]
    public class limsmlBody
    {

        /// <summary>
        /// Holds a single transaction element, because the body is not modelled as a list.
        /// </summary>
        private limsmlBodyTransaction transactionField;

        /// <remarks/>
        public limsmlBodyTransaction transaction
        {
            get
            {
                return this.transactionField;
            }
            set
            {
                this.transactionField = value;
            }
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.thermo.com/informatics/xmlns/limsml/1.0")]
    public class limsmlBodyTransaction
    {

        private limsmlBodyTransactionSystem systemField;

        /// <summary>
        /// XmlAttribute makes id an attribute on the transaction element instead of a child
        /// element.
        /// </summary>
        private string idField;

        /// <remarks/>
        public limsmlBodyTransactionSystem system
        {
            get
            {
                return this.systemField;
            }
            set
            {
                this.systemField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.thermo.com/informatics/xmlns/limsml/1.0")]
    public class limsmlBodyTransactionSystem
    {

        private limsmlBodyTransactionSystemEntity entityField;

        /// <summary>
        /// response_type is an attribute on the system element, and the underscore is part of its
        /// XML name because names follow the property.
        /// </summary>
        private string response_typeField;

        /// <remarks/>
        public limsmlBodyTransactionSystemEntity entity
        {
            get
            {
                return this.entityField;
            }
            set
            {
                this.entityField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string response_type
        {
            get
            {
                return this.response_typeField;
            }
            set
            {
                this.response_typeField = value;
            }
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.thermo.com/informatics/xmlns/limsml/1.0")]
    public class limsmlBodyTransactionSystemEntity
    {

        /// <summary>
        /// actions wraps a single action element, so one entity carries one modelled command.
        /// </summary>
        private limsmlBodyTransactionSystemEntityActions actionsField;

        /// <summary>
        /// XmlArrayItem gives a fields wrapper with repeated field children; for example, a fields
        /// element with two field entries gives an array of length two.
        /// </summary>
        private limsmlBodyTransactionSystemEntityField[] fieldsField;

        /// <summary>
        /// Typed as object like errors, so whatever the children element holds is not mapped to a
        /// class here.
        /// </summary>
        private object childrenField;

        /// <summary>
        /// type is written as an attribute of the entity element, not as a child element.
        /// </summary>
        private string typeField;

        /// <remarks/>
        public limsmlBodyTransactionSystemEntityActions actions
        {
            get
            {
                return this.actionsField;
            }
            set
            {
                this.actionsField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("field", IsNullable = false)]
        public limsmlBodyTransactionSystemEntityField[] fields
        {
            get
            {
                return this.fieldsField;
            }
            set
            {
                this.fieldsField = value;
            }
        }

        /// <remarks/>
        public object children
        {
            get
            {
                return this.childrenField;
            }
            set
            {
                this.childrenField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.thermo.com/informatics/xmlns/limsml/1.0")]
    public class limsmlBodyTransactionSystemEntityActions
    {

        private limsmlBodyTransactionSystemEntityActionsAction actionField;

        /// <remarks/>
        public limsmlBodyTransactionSystemEntityActionsAction action
        {
            get
            {
                return this.actionField;
            }
            set
            {
                this.actionField = value;
            }
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.thermo.com/informatics/xmlns/limsml/1.0")]
    public class limsmlBodyTransactionSystemEntityActionsAction
    {

        /// <summary>
        /// command is read and written as a child element holding text, not as an attribute.
        /// </summary>
        private string commandField;

        /// <summary>
        /// Because of XmlElement, the parameter entries sit directly under action with no wrapper,
        /// unlike header and fields. Each repeated parameter element adds one array entry.
        /// </summary>
        private limsmlBodyTransactionSystemEntityActionsActionParameter[] parameterField;

        /// <remarks/>
        public string command
        {
            get
            {
                return this.commandField;
            }
            set
            {
                this.commandField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("parameter")]
        public limsmlBodyTransactionSystemEntityActionsActionParameter[] parameter
        {
            get
            {
                return this.parameterField;
            }
            set
            {
                this.parameterField = value;
            }
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.thermo.com/informatics/xmlns/limsml/1.0")]
    public class limsmlBodyTransactionSystemEntityField
    {

        /// <summary>
        /// id, direction and datatype are all attributes of one field element, for example field
        /// id="X" direction="in" datatype="text", and are kept as strings with no type conversion.
        /// </summary>
        private string idField;

        private string directionField;

        private string datatypeField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string direction
        {
            get
            {
                return this.directionField;
            }
            set
            {
                this.directionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string datatype
        {
            get
            {
                return this.datatypeField;
            }
            set
            {
                this.datatypeField = value;
            }
        }
    }
}
