/*
 * Parses the localization file once in Awake into a table that GetLocalizedValue reads. A later
 * copy still parses its own file before its object goes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads key=value lines from the localization file; a missing key comes back as itself.
/// </summary>
public class TextLocalizationManager : MonoBehaviour
{
    public static TextLocalizationManager instance;
    public TextAsset localizationFile;
    private Dictionary<string, string> localizedText = new Dictionary<string, string>();

    private void Awake() {
        if(instance == null){
            instance = this;
        }

        if(instance != this){
            Destroy(this.gameObject);
        }

        foreach (var line in localizationFile.text.Split('\n'))
        {
            int separator = line.IndexOf('=');
            if (separator > 0)
            {
                // For example, "title=Run\r" stores "title" as "Run". A line with no "=" or one
                // starting with "=" is skipped, and a repeated key keeps its last value.
                localizedText[line.Substring(0, separator)] = line.Substring(separator + 1).TrimEnd('\r');
            }
        }
    }

    public string GetLocalizedValue(string key)
    {
        return localizedText.TryGetValue(key, out var value) ? value : key;
    }
}
