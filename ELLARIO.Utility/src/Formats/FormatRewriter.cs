using System.Text.RegularExpressions;

namespace Formats;

public class FormatRewriter
{
    private static string _find;
    private static string _replace;

    public static string Replace(string input, string find, string replacement)
    {
        // Builds a pattern matching a brace placeholder whose name is find, optionally followed by
        // ':' or ','; lazy, so each placeholder on a line is a match of its own. find is inserted
        // unescaped, so regex characters in it act as pattern syntax.
        var searchRegex = @"(?<pre>.*?{)(?<find>name)(?<post>[:,]{0,1}.*?})".Replace("name", find);

        _find = find;
        _replace = replacement;

        string replaceInput = input;

        var reg = new Regex(searchRegex);
        var match = reg.Match(input);

        if (match.Success)
            replaceInput =
                Regex.Replace(
                    input,
                    searchRegex,
                    new MatchEvaluator(Replacer)
                );

        return replaceInput;
    }

    /// <summary>
    /// Keeps the text before and after the name and swaps only the matched name, using the values
    /// stored by the last Replace call.
    /// </summary>
    private static string Replacer(Match match)
    {
        return match.Groups["pre"].Value + Regex.Replace(_find, match.Groups["find"].Value, _replace) +
               match.Groups["post"].Value;
    }
}
