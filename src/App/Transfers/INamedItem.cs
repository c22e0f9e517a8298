namespace App.Transfers;

/// <summary>Yolu ile aranabilen öğe (ItemLookup).</summary>
public interface INamedItem
{
    string FilePath { get; }
}
