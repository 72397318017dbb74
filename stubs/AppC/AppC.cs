// Stand-in for the AppC item-store SDK: item counts and the inquiry key kept on the device, an
// item store that opens and closes without a purchase, and device recovery by transfer code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

// Device file: <persistentDataPath>/appc.json = {"InquiryKey", "DeviceId", "Items": {id: count}}.
// Backend (shared by devices): <NURIE_BACKEND_DIR>/appc/codes/<code>.json holds {"InquiryKey",
// "Items"} until redeemed; <NURIE_BACKEND_DIR>/appc/owners/<inquiryKey> holds the DeviceId that
// owns the key. A device whose key now belongs to another device is reset (new key, no items) at
// its next setup, and the game gets RecoverReset.
// The restore view stands in for the native one as a scene object: the player types the code into
// AppCRecoverRestoreView/InputTransferCode and clicks BtnRestore.
public static class AppC
{
    private const string CodeChars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

    public static string GetInquiryKey()
    {
        return LoadDevice().InquiryKey;
    }

    public static void OpenRecoverGenerateView()
    {
        DeviceData device = LoadDevice();
        string code = RandomString(10);
        TransferData transfer = new TransferData();
        transfer.InquiryKey = device.InquiryKey;
        transfer.Items = new Dictionary<string, int>(device.Items);
        Directory.CreateDirectory(BackendDir("codes"));
        File.WriteAllText(Path.Combine(BackendDir("codes"), code + ".json"), JsonSerializer.Serialize(transfer));
        Console.WriteLine("[AppC] transfer code: " + code);
    }

    public static void OpenRecoverRestoreView()
    {
        GameObject view = UnityEngine.StandIn.Assets.Build("/AppCRecoverRestoreView @size=1080,1920\n  +UnityEngine.Canvas\n"
            + "  /InputTransferCode\n    +UnityEngine.UI.InputField\n  /BtnRestore\n    +UnityEngine.UI.Button\n", false)[0];
        InputField input = view.transform.Find("InputTransferCode").GetComponent<InputField>();
        view.transform.Find("BtnRestore").GetComponent<Button>().onClick.AddListener(() =>
        {
            UnityEngine.Object.Destroy(view);
            Restore(input.text);
        });
        Console.WriteLine("[AppC] restore view opened");
    }

    private static void Restore(string typed)
    {
        string code = typed.Trim().ToUpperInvariant();
        string codeFile = Path.Combine(BackendDir("codes"), code + ".json");
        if (code.Length == 0 || !File.Exists(codeFile))
        {
            Console.WriteLine("[AppC] restore failed: unknown transfer code \"" + code + "\"");
            return;
        }
        TransferData transfer = JsonSerializer.Deserialize<TransferData>(File.ReadAllText(codeFile));
        File.Delete(codeFile);
        DeviceData device = LoadDevice();
        device.InquiryKey = transfer.InquiryKey;
        device.Items = transfer.Items ?? new Dictionary<string, int>();
        SaveDevice(device);
        ClaimKey(device);
        Console.WriteLine("[AppC] data restored from transfer code " + code);
        AppCSetup.SendToGame("RecoverRestored");
    }

    public static class ItemStore
    {
        public static int GetItemCount(string itemId)
        {
            int n;
            return LoadDevice().Items.TryGetValue(itemId, out n) ? n : 0;
        }

        public static void SetItemCount(string itemId, int count)
        {
            DeviceData device = LoadDevice();
            device.Items[itemId] = count;
            SaveDevice(device);
        }

        public static void AddItemCount(string itemId, int count)
        {
            SetItemCount(itemId, GetItemCount(itemId) + count);
        }

        // No purchase is ever made: the view opens, and on the next frame it closes.
        public static void OpenItemStoreView()
        {
            Console.WriteLine("[AppC] item store opened (stand-in: no purchase)");
            AppCSetup.SendToGame("ClosedItemstoreView");
        }
    }

    // Called by AppCSetup when it sets up: true when this device's key has been taken over by
    // another device, in which case this device starts again with a new key and no items.
    internal static bool ResetIfKeyTaken()
    {
        DeviceData device = LoadDevice();
        string owner = Path.Combine(BackendDir("owners"), device.InquiryKey);
        if (!File.Exists(owner) || File.ReadAllText(owner).Trim() == device.DeviceId)
        {
            return false;
        }
        device.InquiryKey = RandomString(16);
        device.Items = new Dictionary<string, int>();
        SaveDevice(device);
        ClaimKey(device);
        Console.WriteLine("[AppC] this device's data was moved to another device; starting again");
        return true;
    }

    private sealed class DeviceData
    {
        public string InquiryKey { get; set; }
        public string DeviceId { get; set; }
        public Dictionary<string, int> Items { get; set; }
    }

    private sealed class TransferData
    {
        public string InquiryKey { get; set; }
        public Dictionary<string, int> Items { get; set; }
    }

    private static string DevicePath
    {
        get { return Path.Combine(Application.persistentDataPath, "appc.json"); }
    }

    // Made on first use: a random inquiry key and device id, no items.
    private static DeviceData LoadDevice()
    {
        if (File.Exists(DevicePath))
        {
            return JsonSerializer.Deserialize<DeviceData>(File.ReadAllText(DevicePath));
        }
        DeviceData device = new DeviceData();
        device.InquiryKey = RandomString(16);
        device.DeviceId = Guid.NewGuid().ToString("N");
        device.Items = new Dictionary<string, int>();
        SaveDevice(device);
        ClaimKey(device);
        return device;
    }

    private static void SaveDevice(DeviceData device)
    {
        File.WriteAllText(DevicePath, JsonSerializer.Serialize(device));
    }

    private static void ClaimKey(DeviceData device)
    {
        Directory.CreateDirectory(BackendDir("owners"));
        File.WriteAllText(Path.Combine(BackendDir("owners"), device.InquiryKey), device.DeviceId);
    }

    private static string BackendDir(string sub)
    {
        string dir = Environment.GetEnvironmentVariable("NURIE_BACKEND_DIR");
        if (string.IsNullOrEmpty(dir))
        {
            dir = Path.Combine(".data", "backend");
        }
        return Path.GetFullPath(Path.Combine(dir, "appc", sub));
    }

    private static string RandomString(int length)
    {
        char[] c = new char[length];
        for (int i = 0; i < length; i++)
        {
            c[i] = CodeChars[System.Random.Shared.Next(CodeChars.Length)];
        }
        return new string(c);
    }
}
