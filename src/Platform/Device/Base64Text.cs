namespace Platform.Device {
    /// <summary>
    /// Stands where the program's decoder for its hidden strings stood. By the owner's rule there is no
    /// decoder here: td returns its argument unchanged, so the screens show their texts encoded.
    /// </summary>
    public static class Base64Text {
        public static string td(string text) {
            return text;
        }
    }
}
