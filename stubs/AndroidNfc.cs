// Stand-in for Android's NFC classes: a Tag keeps its NDEF message in memory.
using System.Text;

namespace Android.Nfc
{
    public static class NfcAdapter
    {
        public const string ActionNdefDiscovered = "android.nfc.action.NDEF_DISCOVERED";
        public const string ActionTagDiscovered = "android.nfc.action.TAG_DISCOVERED";
        public const string ExtraTag = "android.nfc.extra.TAG";
    }

    public class Tag
    {
        internal NdefMessage? Message { get; set; }
    }

    public class NdefMessage(NdefRecord[] records)
    {
        public NdefRecord[] GetRecords() => records;
    }

    public class NdefRecord(byte[] payload)
    {
        public byte[] GetPayload() => payload;

        // An NFC Forum text record: a status byte holding the language code's length, the code, then UTF-8 text.
        public static NdefRecord CreateTextRecord(string languageCode, string text)
        {
            var language = Encoding.ASCII.GetBytes(languageCode);
            return new NdefRecord([(byte)language.Length, .. language, .. Encoding.UTF8.GetBytes(text)]);
        }
    }
}

namespace Android.Nfc.Tech
{
    public class Ndef(Tag tag)
    {
        public static Ndef? Get(Tag? tag) => tag == null ? null : new Ndef(tag);
        public NdefMessage? CachedNdefMessage => tag.Message;
        public void Connect() { }
        public void WriteNdefMessage(NdefMessage message) => tag.Message = message;
        public void Close() { }
    }
}
