using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DalreRel.Tools.VOInterop;

namespace VOHost
{
  /// <summary>
  /// Does the DRADEREX host's part: reads calls "<assembly> <type> <method> name=value ..." one a line
  /// from standard input, runs them through DotNetProxy.Invoke in this one process (so the tools keep
  /// their static tables between calls) and prints each returned array one item per line.
  /// </summary>
  static class Program
  {
    static void Main()
    {
      var proxy = new DotNetProxy();
      string line;
      while ((line = Console.In.ReadLine()) != null)
      {
        var words = Split(line);
        if (words.Count == 0)
          continue;
        Console.WriteLine("> " + line.Trim());
        if (words.Count < 3)
        {
          Console.WriteLine("usage: <assembly> <type> <method> [name=value ...]");
          continue;
        }

        var values = new List<object>();
        var names = new List<string>();
        for (int i = 3; i < words.Count; i++)
        {
          int eq = words[i].Key.IndexOf('=');
          if (eq <= 0)
          {
            Console.WriteLine("usage: <assembly> <type> <method> [name=value ...]");
            names = null;
            break;
          }
          names.Add(words[i].Key.Substring(0, eq));
          string text = words[i].Key.Substring(eq + 1);
          values.Add(words[i].Value ? text : ToValue(text));
        }
        if (names == null)
          continue;

        try
        {
          Print(proxy.Invoke(words[0].Key, words[1].Key, words[2].Key, values.ToArray(), names.ToArray()));
        }
        catch (Exception e)
        {
          var b = e.GetBaseException();
          Console.WriteLine(b.GetType().FullName + ": " + b.Message);
        }
      }
    }

    // a value is passed as a number, true/false or text; a quoted value is always text
    static object ToValue(string text)
    {
      int i;
      double d;
      bool b;
      if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
        return i;
      if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
        return d;
      if (bool.TryParse(text, out b))
        return b;
      return text;
    }

    static void Print(object result)
    {
      if (result == null)
        Console.WriteLine("(null)");
      else if (result is IEnumerable && !(result is string))
        foreach (var item in (IEnumerable)result)
          Console.WriteLine(item);
      else
        Console.WriteLine(result);
    }

    // words split at blanks; "..." keeps blanks inside a word (key: word, value: had quotes)
    static List<KeyValuePair<string, bool>> Split(string line)
    {
      var words = new List<KeyValuePair<string, bool>>();
      var word = new System.Text.StringBuilder();
      bool quoted = false, inQuotes = false, any = false;
      foreach (char c in line + " ")
      {
        if (c == '"')
        {
          inQuotes = !inQuotes;
          quoted = any = true;
        }
        else if (char.IsWhiteSpace(c) && !inQuotes)
        {
          if (any)
            words.Add(new KeyValuePair<string, bool>(word.ToString(), quoted));
          word.Clear();
          quoted = any = false;
        }
        else
        {
          word.Append(c);
          any = true;
        }
      }
      return words;
    }
  }
}
