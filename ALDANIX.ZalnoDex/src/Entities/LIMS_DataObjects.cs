/*
 * XmlSerializer classes for a limsml document: a root with header parameters, a body and errors.
 * The body holds one transaction, whose system holds one entity with actions, fields and children.
 * Every class carries the same limsml namespace, so all elements in the document are qualified
 * alike, and each property only wraps a private field. Members without XML attributes become child
 * elements named after the property, while XmlAttribute and XmlText members map to attributes and
 * element text.
 */
using System.Xml.Serialization;

namespace ALDANIX.ZalnoDex.Entities
{
    /// <summary>
    /// With no ElementName given, the root element is named after the class, limsml.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.thermo.com/informatics/xmlns/limsml/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.thermo.com/informatics/xmlns/limsml/1.0", IsNullable = false)]
    public class limsml
    {
        /// <summary>
        /// Backing fields for the properties below; XmlSerializer reads and writes through the
        /// public properties.
        /// </summary>
        private limsmlParameter[] headerField;

        private limsmlBody bodyField;

        private object errorsField;

        /// <summary>
        /// Serialized as a header wrapper element holding one parameter element per array entry.
        /// </summary>
        [XmlArrayItem("parameter", IsNullable = false)]
        public limsmlParameter[] header
        {
            get
            {
                return headerField;
            }
            set
            {
                headerField = value;
            }
        }

        public limsmlBody body
        {
            get
            {
                return bodyField;
            }
            set
            {
                bodyField = value;
            }
        }

        /// <summary>
        /// Typed as object, so whatever the errors element contains is read back as raw XML nodes
        /// rather than typed objects.
        /// </summary>
        public object errors
        {
            get
            {
                return errorsField;
            }
            set
            {
                errorsField = value;
            }
        }
    }

    /// <summary>
    /// name is an attribute and Value is the element text, so an entry reads as a parameter element
    /// with a name attribute and text content.
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.thermo.com/informatics/xmlns/limsml/1.0")]
    public class limsmlParameter
    {
        private string nameField;

        private string valueField;

        [XmlAttribute()]
        public string name
        {
            get
            {
                return nameField;
            }
            set
            {
                nameField = value;
            }
        }

        [XmlText()]
        public string Value
        {
            get
            {
                return valueField;
            }
            set
            {
                valueField = value;
            }
        }
    }

    /// <summary>
    /// Holds a single transaction child element, not a list.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.thermo.com/informatics/xmlns/limsml/1.0")]
    public class limsmlBody
    {
        private limsmlBodyTransaction transactionField;
        public limsmlBodyTransaction transaction
        {
            get
            {
                return transactionField;
            }
            set
            {
                transactionField = value;
            }
        }
    }

    /// <summary>
    /// The id attribute sits on the transaction element, alongside its one system child.
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.thermo.com/informatics/xmlns/limsml/1.0")]
    public class limsmlBodyTransaction
    {
        private limsmlBodyTransactionSystem systemField;
        private string idField;

        public limsmlBodyTransactionSystem system
        {
            get
            {
                return systemField;
            }
            set
            {
                systemField = value;
            }
        }

        [XmlAttribute()]
        public string id
        {
            get
            {
                return idField;
            }
            set
            {
                idField = value;
            }
        }
    }

    /// <summary>
    /// response_type is an attribute of the system element, and entity is its single child.
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.thermo.com/informatics/xmlns/limsml/1.0")]
    public class limsmlBodyTransactionSystem
    {
        private limsmlBodyTransactionSystemEntity entityField;

        private string response_typeField;

        public limsmlBodyTransactionSystemEntity entity
        {
            get
            {
                return entityField;
            }
            set
            {
                entityField = value;
            }
        }

        [XmlAttribute()]
        public string response_type
        {
            get
            {
                return response_typeField;
            }
            set
            {
                response_typeField = value;
            }
        }
    }

    /// <summary>
    /// type is an attribute, while actions, fields and children are child elements.
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.thermo.com/informatics/xmlns/limsml/1.0")]
    public class limsmlBodyTransactionSystemEntity
    {
        private limsmlBodyTransactionSystemEntityActions actionsField;

        private limsmlBodyTransactionSystemEntityField[] fieldsField;

        private object childrenField;

        private string typeField;

        public limsmlBodyTransactionSystemEntityActions actions
        {
            get
            {
                return actionsField;
            }
            set
            {
                actionsField = value;
            }
        }

        /// <summary>
        /// Written as a fields wrapper containing one field element per entry, the same way header
        /// wraps parameter.
        /// </summary>
        [XmlArrayItem("field", IsNullable = false)]
        public limsmlBodyTransactionSystemEntityField[] fields
        {
            get
            {
                return fieldsField;
            }
            set
            {
                fieldsField = value;
            }
        }

        /// <summary>
        /// Like errors, typed as object, so nested content is read as raw XML nodes.
        /// </summary>
        public object children
        {
            get
            {
                return childrenField;
            }
            set
            {
                childrenField = value;
            }
        }

        [XmlAttribute()]
        public string type
        {
            get
            {
                return typeField;
            }
            set
            {
                typeField = value;
            }
        }
    }

    /// <summary>
    /// Holds one action element, not a list.
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.thermo.com/informatics/xmlns/limsml/1.0")]
    public class limsmlBodyTransactionSystemEntityActions
    {
        private limsmlBodyTransactionSystemEntityActionsAction actionField;

        public limsmlBodyTransactionSystemEntityActionsAction action
        {
            get
            {
                return actionField;
            }
            set
            {
                actionField = value;
            }
        }
    }

    /// <summary>
    /// command has no XML attribute, so it is a child element holding text, not an attribute.
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.thermo.com/informatics/xmlns/limsml/1.0")]
    public class limsmlBodyTransactionSystemEntityActionsAction
    {
        private string commandField;

        private limsmlBodyTransactionSystemEntityActionsActionParameter[] parameterField;

        public string command
        {
            get
            {
                return commandField;
            }
            set
            {
                commandField = value;
            }
        }

        /// <summary>
        /// XmlElement rather than XmlArrayItem puts each parameter directly under action with no
        /// wrapper element, unlike header and fields.
        /// </summary>
        [XmlElement("parameter")]
        public limsmlBodyTransactionSystemEntityActionsActionParameter[] parameter
        {
            get
            {
                return parameterField;
            }
            set
            {
                parameterField = value;
            }
        }
    }

    /// <summary>
    /// Has the same attribute-plus-text shape as limsmlParameter, but is a separate type used by
    /// action.
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.thermo.com/informatics/xmlns/limsml/1.0")]
    public class limsmlBodyTransactionSystemEntityActionsActionParameter
    {
        private string nameField;

        private string valueField;

        [XmlAttribute()]
        public string name
        {
            get
            {
                return nameField;
            }
            set
            {
                nameField = value;
            }
        }

        [XmlText()]
        public string Value
        {
            get
            {
                return valueField;
            }
            set
            {
                valueField = value;
            }
        }
    }

    /// <summary>
    /// All three members are attributes and there is no text member, so a field element carries
    /// only id, direction and datatype.
    /// </summary>
    [XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.thermo.com/informatics/xmlns/limsml/1.0")]
    public class limsmlBodyTransactionSystemEntityField
    {
        private string idField;

        private string directionField;

        private string datatypeField;

        [XmlAttribute()]
        public string id
        {
            get
            {
                return idField;
            }
            set
            {
                idField = value;
            }
        }

        [XmlAttribute()]
        public string direction
        {
            get
            {
                return directionField;
            }
            set
            {
                directionField = value;
            }
        }

        [XmlAttribute()]
        public string datatype
        {
            get
            {
                return datatypeField;
            }
            set
            {
                datatypeField = value;
            }
        }
    }
}
