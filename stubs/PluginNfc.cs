// Stand-in for Plugin.NFC: raises OnMessageReceived with the records of the tag in an NFC intent.
using System.Text;
using Android.App;
using Android.Content;
using Android.Nfc;
using Android.Nfc.Tech;

namespace Plugin.NFC
{
    public delegate void NdefMessageReceivedEventHandler(ITagInfo tagInfo);

    public interface INFC
    {
        event NdefMessageReceivedEventHandler OnMessageReceived;
        void StartListening();
    }

    public interface ITagInfo
    {
        NFCNdefRecord[] Records { get; }
    }

    public class NFCNdefRecord(string message)
    {
        public string Message { get; } = message;

        // Skips a text record's status byte and language code.
        internal static string Read(NdefRecord record)
        {
            var payload = record.GetPayload();
            var start = 1 + (payload[0] & 0x3F);
            return Encoding.UTF8.GetString(payload, start, payload.Length - start);
        }
    }

    public static class CrossNFC
    {
        static readonly Nfc current = new();

        public static INFC Current => current;
        /// <summary>
        /// Init and OnResume do nothing here, whereas Plugin.NFC uses them to bind to the activity
        /// and to enable foreground dispatch.
        /// </summary>
        public static void Init(Activity activity) { }
        public static void OnResume() { }
        public static void OnNewIntent(Intent? intent) => current.Receive(intent);

        class Nfc : INFC
        {
            bool listening;

            public event NdefMessageReceivedEventHandler? OnMessageReceived;
            public void StartListening() => listening = true;

            internal void Receive(Intent? intent)
            {
                if (!listening || intent?.Action is not (NfcAdapter.ActionNdefDiscovered or NfcAdapter.ActionTagDiscovered))
                    return;
                var records = Ndef.Get(intent.GetParcelableExtra(NfcAdapter.ExtraTag) as Tag)?.CachedNdefMessage?.GetRecords() ?? [];
                // Every record is decoded as a text record here, whatever its type.
                OnMessageReceived?.Invoke(new TagInfo(records.Select(r => new NFCNdefRecord(NFCNdefRecord.Read(r))).ToArray()));
            }
        }

        record TagInfo(NFCNdefRecord[] Records) : ITagInfo;
    }
}
