/*
 * Splits comma-separated text into rows of fields, accepting double-quoted fields that may hold
 * commas, newlines and doubled quotes. Parse calls ParseRow, which calls ParseField. All three
 * share one offset passed by reference, and each step moves it past what it consumed.
 */
using System.Collections.Generic;

public static class Csv
{
    public static List<List<string>> Parse (string csv)
    {
        var output = new List<List<string>> ();
        // Normalise Windows line-breaks to *nix ones.
        csv = csv.Replace ("\r", string.Empty);
        var offset = 0;
        while (offset < csv.Length) {
            var row = ParseRow (csv, ref offset);
            output.Add (row);
        }
        return output;
    }

    public static List<string> ParseRow (string csv, ref int offset)
    {
        var output = new List<string> ();
        while (offset < csv.Length) {
            output.Add (ParseField (csv, ref offset));
            if (offset >= csv.Length || csv [offset] == '\n') {
                // Steps past the newline so that the next row starts on its first character.
                ++offset;
                break;
            }
            ++offset;
        }
        return output;
    }

    public static string ParseField (string csv, ref int offset)
    {
        var tokenStart = offset;
        // At a comma or newline the field is empty, so a blank line yields a row with one empty
        // field.
        if (csv [offset] == ',' || csv [offset] == '\n') {
            return string.Empty;
        }
        if (csv [offset] == '"') {
            while (true) {
                ++offset;
                if (csv [offset] == '"') {
                    ++offset;
                    if (offset >= csv.Length || csv [offset] != '"') {
                        // For the field "a""b", the closing quote leaves offset at 6; Substring(1,
                        // 4) takes a""b, and the Replace turns it into a"b.
                        return csv.Substring (tokenStart + 1, offset - tokenStart - 2).Replace ("\"\"", "\"");
                    }
                }
            }
        } else {
            do {
                ++offset;
            } while (offset < csv.Length && csv [offset] != ',' && csv [offset] != '\n');
            return csv.Substring (tokenStart, offset - tokenStart);
        }
    }
}
