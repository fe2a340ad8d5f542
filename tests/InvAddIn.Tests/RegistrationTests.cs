/*
 * Registers the add-in server type and checks, under HKEY_CLASSES_ROOT, the class key's default
 * value and its Settings, Implemented Categories and Description subkeys. It then unregisters and
 * checks that the class key remains, with those subkeys gone and an empty default value.
 */
using Microsoft.Win32;
using PRIRALIA.InvAddIn;
using Xunit;

namespace InvAddIn.Tests
{
    public class RegistrationTests
    {
        /// <summary>
        /// The same class key is opened before and after unregistering.
        /// </summary>
        private const string ClsidKey = "CLSID\\{00e74852-5f01-4182-9f7f-071f12e275b4}";

        [Fact]
        public void RegisterWritesTheAddInKeysAndUnregisterRemovesThem()
        {
            StandardAddInServer.Register(typeof(StandardAddInServer));

            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(ClsidKey))
            {
                Assert.NotNull(key);
                Assert.Equal("InventorCAMAddIn", key.GetValue(null));
                using (RegistryKey settings = key.OpenSubKey("Settings"))
                {
                    Assert.Equal("Standard", settings.GetValue("AddInType"));
                    Assert.Equal("1", settings.GetValue("LoadOnStartUp"));
                    Assert.Equal("14..", settings.GetValue("SupportedSoftwareVersionGreaterThan"));
                }
                Assert.NotNull(key.OpenSubKey("Implemented Categories\\{39AD2B5C-7A29-11D6-8E0A-0010B541CAA8}"));
                Assert.Equal("InventorCAMAddIn", key.OpenSubKey("Description").GetValue(null));
            }

            StandardAddInServer.Unregister(typeof(StandardAddInServer));

            // Unregister keeps the class key itself, so the key is not null here and the subkey
            // lookups run against it.
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(ClsidKey))
            {
                Assert.Null(key.OpenSubKey("Settings"));
                Assert.Null(key.OpenSubKey("Description"));
                Assert.Null(key.OpenSubKey("Implemented Categories\\{39AD2B5C-7A29-11D6-8E0A-0010B541CAA8}"));
                Assert.Equal("", key.GetValue(null));
            }
        }
    }
}
