/*
 * Reports each tag the plugin reads through TagRead, with the records' text joined by newlines.
 * WriteTextAsync only stores the text and a pending task, and TryWriteFromIntent later completes
 * or faults that task when handed the next tag intent.
 */
using Android.Content;
using Android.Nfc;
using Android.Nfc.Tech;
using App.Services.DeviceServices;
using Plugin.NFC;

namespace UniversalApp.DeviceServices;

public class PluginNfcService : INfcService
{
    string pendingText = "";
    TaskCompletionSource? pendingWrite;

    public PluginNfcService()
    {
        CrossNFC.Current.OnMessageReceived += tag => TagRead?.Invoke(this, string.Join("\n", tag.Records.Select(record => record.Message)));
        CrossNFC.Current.StartListening();
    }

    public event EventHandler<string>? TagRead;

    public bool HasPendingWrite => pendingWrite != null;

    public Task WriteTextAsync(string text)
    {
        pendingText = text;
        // A new request replaces the earlier one, whose task this class then never completes.
        pendingWrite = new TaskCompletionSource();
        return pendingWrite.Task;
    }

    // Writes the pending text as an NDEF text record to the tag in the intent; false when it carries no tag.
    public bool TryWriteFromIntent(Intent? intent)
    {
        if (pendingWrite == null || Ndef.Get(intent?.GetParcelableExtra(NfcAdapter.ExtraTag) as Tag) is not Ndef ndef)
            return false;
        var write = pendingWrite;
        // Cleared before writing, so a write that throws is not retried on the next tag.
        pendingWrite = null;
        try
        {
            ndef.Connect();
            ndef.WriteNdefMessage(new NdefMessage([NdefRecord.CreateTextRecord("en", pendingText)]));
            ndef.Close();
            write.SetResult();
        }
        catch (Exception ex)
        {
            write.SetException(ex);
        }
        return true;
    }
}
