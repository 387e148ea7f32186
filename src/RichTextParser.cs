/// <summary>
/// Parses one angle-bracket tag at a given offset of a rich-text string. ParseTag checks for
/// '&lt;', and FindTagEnd scans for the next '&gt;', giving up at another '&lt;' or at the end of
/// the string. RichTextTag then splits the tag text into a name and a type. For example,
/// "&lt;color=red&gt;" gives the name "color", and "&lt;/b&gt;" gives Closing with the name "b". A
/// self-closing tag keeps its trailing slash, so "&lt;br/&gt;" is named "br/". Any other tag keeps
/// the default Type.
/// </summary>
public class RichTextTag
{
    public RichTextTag( string tag )
    {
        Tag = tag;
        var content = tag.Trim().Substring( 1, tag.Length - 2 ).Trim();

        if ( content.Length > 0 )
        {
            if ( content[0] == '/' )
            {
                Type = RichTextTagType.Closing;
                content = content.Substring( 1 );
            }
            else if ( content[content.Length - 1] == '/' )
            {
                Type = RichTextTagType.SelfClosing;
            }
        }

        var nameEnd = content.IndexOf( '=' );

        if ( nameEnd == -1 )
            Name = content;
        else
            Name = content.Substring( 0, nameEnd );
    }

    public string Tag { get; private set; }

    public string Name { get; private set; }

    public RichTextTagType Type { get; private set; }
}

public static class RichTextParser
{
    public static RichTextTag ParseTag( string richText, int startOffset )
    {
        if ( richText[startOffset] == '<' )
        {
            var tagEnd = FindTagEnd( richText, startOffset );
            if ( tagEnd != -1 )
                return new RichTextTag(
                    richText.Substring( startOffset, tagEnd + 1 - startOffset ) );
        }

        return null;
    }

    private static int FindTagEnd( string richText, int startOffset )
    {
        for ( int cursor = startOffset + 1; cursor < richText.Length; ++cursor )
        {
            if ( richText[cursor] == '<' )
                return -1;
            if ( richText[cursor] == '>' )
                return cursor;
        }

        return -1;
    }
}
