using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;

namespace XmlFiles
{
    /// <summary>
    /// XmlBufFileException - Exception-Class that gets raised, when an error occurs on XmlBuffer while opening a file 
    /// </summary>
    public class XmlBufFileException : Exception
    {
        /// <param name="message">Message to be displayed, should include informations about what went wrong</param>
        /// <param name="inner">Inner Exception</param>
        public XmlBufFileException(string message, Exception inner) : base(message, inner) { }
    } //Class XmlBufFileException

    /// <summary>
    /// XmlBufArgumentNullException - Exception-Class that gets raised, when null is passed as a parameter to XmlBuffer.  
    /// </summary>
    public class XmlBufArgumentNullException : Exception
    {
        public XmlBufArgumentNullException(string message) : base(message) { }

    } //Class XmlBufArgumentNullException

    /// <summary>
    /// XmlBuffer - Contains all content (Elements) of a xml file and is able to access these
    /// </summary>
    public class XmlBuffer
    {
        /// <summary>
        /// XmlAttribute - Struct containing Attributename and Attributevalue
        /// </summary>
        public struct XmlAttribute
        {
            /// <summary>
            /// attributeName - Name of the Atrribute
            /// </summary>
            private string _attributeName;
            public string attributeName    
            {
                // The setters on these properties discard the value, so an attribute is fixed once
                // constructed.
                get { return _attributeName; }
                set { }
            } //attributeName

            /// <summary>
            /// attributeValue - Value of the Attribute
            /// </summary>
            private string _attributeValue;
            public string attributeValue   
            {
                get { return _attributeValue; }
                set { }
            } //attributeValue

            /// <param name="attributeName">Name of the new Attribute</param>
            /// <param name="attributeValue">Value of the new Attribute</param>
            public XmlAttribute(string attributeName, string attributeValue) 
            {
                this._attributeName = attributeName;
                this._attributeValue = attributeValue;
            } //XmlAttribute Constructor

        } //XmlAttribute

        /// <summary>
        /// XmlElement - Class repesenting Elements of an XML Document
        /// </summary>
        public class XmlElement
        {
            /// <summary> 
            /// currentElement - global counter for currently accessed Elements
            /// </summary>
            private int currentElement = 0;

            /// <summary>
            /// elementName - Name of the represented Element
            /// </summary>
            private string _elementName;
            public string elementName      
            {
                get { return _elementName; }
                set { }
            } //elementName

            /// <summary>
            /// elementContent - Content of the represented Element
            /// </summary>
            private string _elementContent;
            public string elementContent
            {
                get { return _elementContent; }
                set { }
            } //elementContent

            /// <summary>
            /// subElements - List of all subelements of the represented Element
            /// </summary>
            private List<XmlElement> _subElements;
            public List<XmlElement> subElements
            {
                get { return _subElements; }
                set { }
            } //subElements

            /// <summary>
            /// attributeList - List of Attributes of the represented Element
            /// </summary>
            private List<XmlAttribute> _attributeList;
            public List<XmlAttribute> attributeList
            {
                get { return _attributeList; }
                set { }

            } //attributeList

            /// <summary>
            /// this[] (1st) - Access the Subelements of this Element via index
            /// </summary>
            /// <param name="elementIndex">Index</param>
            /// <returns>Subelement for passed index</returns>
            public XmlElement this[int elementIndex]
            {
                get 
                {
                    if (_subElements == null)
                        return null;

                    if ((elementIndex >= 0) && (elementIndex < _subElements.Count))
                        return _subElements[elementIndex];
                    else
                        return null;
                }
                set { }

            } //this[] (1st)

            /// <summary>
            /// this[] (2nd) - Access the Subelements of this Element via name.
            /// </summary>
            /// <remarks>NOTE: Repeating access does step to next element with given name until it reaches the end
            /// of the elementlist; from then on null is returned until you "ResetPos".</remarks>
            /// <param name="elementName">Elementname of the Subelement to be returned</param>
            /// <returns>next subelement with the given name, or null if none is left</returns>
            public XmlElement this[string elementName]
            {
                get 
                {
                    if (elementName == null)
                        throw new XmlBufArgumentNullException("XmlBufArgumentNullException: Parameter \"elementName\""
                                                              + "  must not be null");

                    // The scan starts at the position left by the last match, so asking for the
                    // same name again returns the next sibling with that name; one counter is
                    // shared by all names, so a lookup for one name skips past earlier siblings of
                    // another until ResetPos. Text nodes have a null name and are skipped by the
                    // null check.
                    for (int i = currentElement; i < _subElements.Count; ++i) //GO from currentElement to the end of the List
                    {    
                        // Names are compared lower-cased on both sides; stored names are already
                        // lower-cased by GetNextElement, so the lookup ignores case.
                        if (_subElements[i].elementName != null && _subElements[i].elementName.ToLower() == elementName.ToLower())
                        {
                            // For matches at 0 and 2, the first call sets the position to 1 and
                            // the second call sets it to 3.
                            currentElement = i+1; //Save last found position; access next element
                            return _subElements[i];
                        } //if
                    } //for

                    return null; //if not returned inside loop -> not found
                }        
                set { }
            }  //[this] (2nd)

            /// <summary>
            /// GetAttribute - Returns a certain Attribute from this Element via name
            /// </summary>
            /// <param name="attributeName">Name of the Attribute to be returned</param>
            /// <returns>Attribute with attributeName; return name but null value if it dosn't exist</returns>
            public XmlAttribute GetAttribute(string attributeName)
            {
                if (attributeName == null)
                    throw new XmlBufArgumentNullException("XmlBufArgumentNullException: Parameter \"attributeName\""
                                                              + "  must not be null");

                // Elements without attributes keep a null list, so an empty result is built here
                // instead of being iterated.
                if (_attributeList == null)
                    return new XmlAttribute(attributeName, null);

                for (int i = 0; i < _attributeList.Count; ++i)
                {    
                    // The first matching attribute wins; parsed attribute names are lower-cased,
                    // so case does not matter.
                    if (_attributeList[i].attributeName.ToLower() == attributeName.ToLower())
                    {
                        return _attributeList[i];
                    } //if
                } //for

                // A missing attribute never yields null or an exception; callers must check
                // attributeValue for null instead.
                return new XmlAttribute(attributeName, null); //if not returned inside loop -> not found
            } //GetAttribute

            /// <summary>
            /// ResetPos - Resets the internally used index (currentElement) pointing to the end of the subelement-list back to start.
            /// </summary>
            public void ResetPos() 
            {
                currentElement = 0;
            } //ResetPos

            /// <summary>
            /// XmlElement - Constructor that fills and assigns a new XmlElement.
            /// NOT basic constructor.
            /// </summary>
            /// <param name="elementName">name</param>
            /// <param name="elementContent">content</param>
            /// <param name="attributeList">attributes</param>
            public XmlElement(string elementName, string elementContent, List<XmlAttribute> attributeList)
            {
                this._elementName = elementName;
                this._elementContent = elementContent;
                // Every element gets an empty child list, so the child indexers and the parser can
                // add to it without null checks.
                this._subElements = new List<XmlElement>(); //create New (failsave)
                this._attributeList = attributeList;

            } //XmlElement constructor

        } //XmlElement


        /// <summary>
        /// _elementList - List containing all Elements of the opened XML file.
        /// </summary>
        private List<XmlElement> _elementList;
        public List<XmlElement> elementList  
        {
            get { return _elementList; }
            set { }
        } //elementList

        /// <summary>
        /// currentElement - Index of the Element currently accessed in the elementList
        /// </summary>
        private int currentElement = 0;

        /// <summary>
        /// _fileEncoding - saves encoding (if present)
        /// </summary>
        private string _fileEncoding = null;
        public string fileEncoding
        {
            get { return _fileEncoding; }
            set { }
        }

        /// <summary>
        /// this[] (1st) - Access elements of the elementlist via index.
        /// </summary>
        /// <param name="elementIndex">Index of the element to be accessed</param>
        /// <returns>Element with index elementIndex</returns>
        public XmlElement this[int elementIndex]
        {
            get
            {
                if (_elementList == null)
                    return null;

                if ((elementIndex >= 0) && (elementIndex < _elementList.Count))
                    return _elementList[elementIndex];
                else
                    return null;
            }
            set { }
        } //this[] (1st)

        /// <summary>
        /// this[] (2nd) - Access elements of the elementlist via name.
        /// </summary>
        /// <param name="elementName">Name of the element to be accessed</param>
        /// <returns>Next element with name elementName, or null if none is left</returns>
        public XmlElement this[string elementName]
        {
            get
            {
                if (elementName == null)
                    throw new XmlBufArgumentNullException("XmlBufArgumentNullException: Parameter \"elementName\""
                                                              + "  must not be null");

                // Same stepping as the element indexer, but there is no null-name check here;
                // every entry added by the constructor is named, so none is needed while that
                // holds.
                for (int i = currentElement; i < _elementList.Count; ++i) //GO from currentElement to the end of the List
                {
                    if (_elementList[i].elementName.ToLower() == elementName.ToLower())
                    {
                        currentElement = i+1; //Save last found position; access next element
                        return _elementList[i];
                    } //if
                } //for

                return null; //if not returned inside loop -> not found
            }
            set { }
        }  //this[] (2nd)

        /// <summary>
        /// ResetPos - Resets the internally used index (currentElement) pointing to the end of the elementlist back to start.
        /// </summary>
        public void ResetPos()
        {
            currentElement = 0;
        } //ResetPos

        /// <summary>
        /// GetNextElement - Sub-Function used in constructor,
        /// which structures the XML Content into a List, containing all Elements with
        /// their subcontents, -elements and -attributes.
        /// </summary>
        /// <param name="fileReader">the current XmlReader-pointer</param>
        /// <returns>the next XmlElement</returns>
        private XmlElement GetNextElement(ref XmlReader fileReader)
        {
            XmlElement curElement = null;
            List<XmlAttribute> curAttributes = null;

            // Names are lower-cased once while parsing, and every name lookup relies on this.
            string curName = fileReader.Name.ToLower(); //XmlName currently pointed 
            // This is read before the attributes are walked, because MoveToNextAttribute leaves
            // the reader on an attribute node.
            bool curIsEmptyElement = fileReader.IsEmptyElement;

            if (fileReader.HasAttributes) //if Attributes create list to store
            {
                curAttributes = new List<XmlAttribute>();

                while (fileReader.MoveToNextAttribute()) //read all Attributes
                {
                    curAttributes.Add(new XmlAttribute(fileReader.Name.ToLower(), fileReader.Value));
                }//while
            } //if

            //construct current element
            curElement = new XmlElement(curName, null, curAttributes);

            // A self-closing tag has no EndElement node; reading on from here would consume the
            // siblings that follow as children.
            if (curIsEmptyElement) //if Empty Element return 
            {
                return curElement;
            } //if
            

            while (fileReader.Read())
            {
                switch (fileReader.NodeType)
                {
                    case XmlNodeType.Element: //if "new" Element (subelement) found
                        // Recursion returns once its matching EndElement is consumed, so this loop
                        // continues with the next sibling.
                        curElement.subElements.Add(GetNextElement(ref fileReader)); //add to subelements
                        break;
                    case XmlNodeType.Text: //if text found -> add as content
                    case XmlNodeType.CDATA: //CDATA section -> add as content like text
                        // Text is kept as a nameless child element, so mixed content keeps its
                        // order among the child elements.
                        curElement.subElements.Add(new XmlElement(null, fileReader.Value, null));
                        break;
                    case XmlNodeType.EndElement: //if the end-Element with the same name found; add return to go one step up.
                        // Because each nested call consumes its own EndElement, the first one seen
                        // here belongs to this element.
                        return curElement;
                    case XmlNodeType.Attribute:
                        break;
                } //Switch currentnode

            }  //while

            // This point is only reached if the input ends before the closing tag, and the null is
            // then added to the parent list.
            return null; //if the while loop ended without finding the matching closing tag return null
        } //GetNextElement

        /// <summary>
        /// XmlBuffer - Constructor that reads a XML document into an XmlElement-list pointing to the first element
        /// </summary>
        /// <param name="fileName">Path and name of the XML file</param>
        /// <param name="fileType">Identifier for either XmlFile or XmlStream</param>
        public XmlBuffer(string fileName, XmlType fileType)
        {
            XmlReader fileReader = null;

            // For Stream, fileName is a manifest resource name looked up in this library's
            // assembly, not a path.
            switch (fileType) //open file for either XmlStream or filepath for XmlFile
            {
                case XmlType.File:
                    try
                    {
                        fileReader = XmlReader.Create(fileName);    //access XMLBuffer file for reading  
                    } catch (Exception e)
                    {
                        throw new XmlBufFileException("XmlBufFileException: An error occured while trying to open XML document from file", e);
                    }                    
                   
                    break;
                case XmlType.Stream:
                    //get resource containing the command xml
                    try
                    {
                        // GetManifestResourceStream returns null for an unknown name, and
                        // XmlReader.Create then throws; that error is wrapped below like any
                        // other.
                        Stream resourceStream = (typeof(XmlBuffer).Assembly).GetManifestResourceStream(fileName);
                        fileReader = XmlReader.Create(resourceStream, new XmlReaderSettings { CloseInput = true }); //initialize XMLBuffer reading the resource stream
                    } catch (Exception e)
                    {
                        throw new XmlBufFileException("XmlBufFileException: An error occured while trying to open XML document from stream", e);
                    }
                    break;
            }

           

            _elementList = new List<XmlElement>(); //initialize element list

            // Only top-level elements and the declaration are recorded; comments and processing
            // instructions are passed over.
            try
            {
                while (fileReader.Read()) //while there are nodes left, read
                {
                    switch (fileReader.NodeType)
                    {
                        case XmlNodeType.Element: //if "new" Element (subelement) found; build XmlElement-Buffer-Tree
                            _elementList.Add(GetNextElement(ref fileReader)); //call Recursive Function GetNextElement
                            break;

                        case XmlNodeType.XmlDeclaration:
                            // Stays null when the declaration has no encoding attribute or there is no
                            // declaration.
                            _fileEncoding = fileReader.GetAttribute("encoding");
                            break;
                    } //Switch currentnode

                }  //while
            }
            finally
            {
                // The reader, and with it the file or resource stream, is closed also when
                // reading throws.
                fileReader.Close();
            }

            


        } //XmlBuffer constructor


    } //XmlBuffer
} //namespace
