/// <summary>
/// Returns a map size's label by indexing a string array with its integer value.
/// </summary>
static class MapSizeItemsExt {
    public static string GetText(this MapSizeItems mapSizeItems) {
        string[] text = {"こぢんまり","中くらい","広大","なし"};
        return text[(int)mapSizeItems];
    }
}
