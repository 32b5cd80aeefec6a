/*
 * Chooses whether XmlBuffer opens a file path or an embedded resource stream.
 */
namespace XmlFiles
{
    public enum XmlType
    {
        File,
        Stream
    }
}
