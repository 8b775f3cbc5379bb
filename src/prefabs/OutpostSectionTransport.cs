using drataVio.models;

namespace prefabs
{
    /// <summary>
    /// The transport part of the outposts page; only its storage-full message is used here.
    /// </summary>
    public static class OutpostSectionTransport
    {
        public static void ShowStorageFullMessage(int unloaded, int load, string resource)
        {
            Dialog.Ok(Models.i18n.Get("transport.storageFull.title"),
                Models.i18n.Get("transport.storageFull.text", "unloaded", unloaded.ToString("N0"), "load", load.ToString("N0"), "resource", Models.i18n.Get(resource)));
        }
    }
}
