using System.Xml;

/// <summary>
/// One row of the texts file: its id element and its text element.
/// </summary>
public class Strings
{
    private readonly XmlElement id;
    private readonly XmlElement text;

    public Strings(XmlElement id, XmlElement text)
    {
        this.id = id;
        this.text = text;
    }

    public XmlElement GetId() { return id; }

    public XmlElement GetText() { return text; }
}
