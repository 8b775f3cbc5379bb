using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace drataVio.models {
  /// <summary>
  /// The game's texts (texts.json beside the game): key -> text with {name} placeholders.
  /// </summary>
  public sealed class Texts {
    private readonly Dictionary<string, string> _texts;

    public Texts(Dictionary<string, string> texts) {
      _texts = texts;
    }

    public static Texts Load() {
      var path = Path.Combine(AppContext.BaseDirectory, "texts.json");
      return new Texts(JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)));
    }

    /// <summary>
    /// The text of key (the key itself when there is none), each {name} replaced by the value
    /// that follows the name in args.
    /// </summary>
    public string Get(string key, params object[] args) {
      string text;
      if (!_texts.TryGetValue(key, out text)) {
        text = key;
      }
      for (int i = 0; i + 1 < args.Length; i += 2) {
        text = text.Replace("{" + args[i] + "}", Convert.ToString(args[i + 1]));
      }
      return text;
    }
  }
}
