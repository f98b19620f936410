namespace draderex.Win32.Interop
{
    /// <summary>
    /// Tests of COM result codes.
    /// </summary>
    public static class HResult
    {
        /// <summary>
        /// A result code succeeds when its severity bit is clear (S_OK, S_FALSE, ...).
        /// </summary>
        public static bool Succeeded(int hresult)
        {
            return hresult >= 0;
        }
    }
}
