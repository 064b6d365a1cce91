/*
 * Runs the package's editor menus and windows through UnityHost and checks what they print, the
 * assets they create or move, and the FaceModuleManager they bind. SetUp points the host's output
 * at a fresh writer and opens a new temporary project. Step then clears that writer, runs one
 * action, redraws every open window and returns the printed text, which most assertions search.
 * The licence tests write a licence file where FaceLicenseManager looks by default, then either
 * call LoadAndVerify directly or read the Diagnostics window.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Evtebex.SIM1.Face.Core;
using NUnit.Framework;
using UnityEditor;
using Object = UnityEngine.Object;

namespace Evtebex.SIM1.Face.Tests.Editor
{
    /// <summary>
    /// Drives the editor tools as Unity's menu and windows do, each test in a fresh project folder
    /// with this package linked, a fresh scene and a fresh asset database.
    /// </summary>
    public class FaceSdkEditorToolsTests
    {
        /// <summary>
        /// Ends in a slash so that a window's name can be appended to form the full menu path.
        /// </summary>
        private const string Menu = "EVTEBEX/SI-M1 Face SDK/";
        /// <summary>
        /// The Settings menu puts the asset here when it finds none; the move tests check that this
        /// path is empty afterwards.
        /// </summary>
        private const string DefaultPath = "Assets/Resources/EVTEBEX/SI-M1 Face SDK/FaceSdkSettings.asset";
        private string m_project;
        private StringWriter m_output;

        [SetUp]
        public void SetUp()
        {
            // A random name under the temp folder gives every test its own project, which TearDown
            // deletes again.
            m_project = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            m_output = new StringWriter();
            // Step clears and reads this writer, so the host must write to it before any step
            // runs.
            UnityHost.Out = m_output;
            // The test build output is bin/<configuration>/<framework>/ under Tests/Editor.
            UnityHost.OpenProject(m_project, Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../../.."));
        }

        [TearDown]
        public void TearDown()
        {
            // The runner needs a working directory that still exists once the project is gone.
            Directory.SetCurrentDirectory(TestContext.CurrentContext.TestDirectory);
            Directory.Delete(m_project, true);
        }

        [Test]
        public void Settings_OpensTheDefaultAsset_AndSaveReachesTheManager()
        {
            // The manager is added before the window opens, so Save has a manager in the scene to
            // bind and copy into.
            FaceModuleManager manager = (FaceModuleManager)UnityHost.Add("FaceModuleManager");
            string drawn = Step(() => UnityHost.RunMenu(Menu + "Settings"));
            FaceSdkSettings settings = AssetDatabase.LoadAssetAtPath<FaceSdkSettings>(DefaultPath);

            Assert.IsNotNull(settings);
            // Property rows are drawn as "name: value", so this checks the fresh asset's default
            // port.
            StringAssert.Contains("m_portName: COM3", drawn);
            Step(() => UnityHost.Set("m_portName", "COM7"));
            Step(() => UnityHost.Click("Save"));
            // Save must hand over the very asset object the menu created, not a copy.
            Assert.AreSame(settings, manager.Settings);
            Assert.AreEqual("COM7", manager.Config.PortName);
        }

        // Opening the window again must load the moved asset, not make a fresh default.
        [Test]
        public void Save_ToAnotherAssetsPath_MovesTheAsset_AndReopeningKeepsIt()
        {
            FaceModuleManager manager = (FaceModuleManager)UnityHost.Add("FaceModuleManager");
            Step(() => UnityHost.RunMenu(Menu + "Settings"));
            FaceSdkSettings settings = AssetDatabase.LoadAssetAtPath<FaceSdkSettings>(DefaultPath);
            // The path, the value and the click are all given before a single draw of the window.
            Step(() =>
            {
                UnityHost.Type("Assets/Other/Face.asset");
                UnityHost.Set("m_portName", "COM7");
                UnityHost.Click("Save");
            });

            // The asset was moved, not copied: nothing is left at the default path, and the same
            // object is found at the new one.
            Assert.IsNull(AssetDatabase.LoadAssetAtPath<FaceSdkSettings>(DefaultPath));
            Assert.AreSame(settings, AssetDatabase.LoadAssetAtPath<FaceSdkSettings>("Assets/Other/Face.asset"));
            Step(() => UnityHost.RunMenu(Menu + "Settings"));
            Assert.IsNull(AssetDatabase.LoadAssetAtPath<FaceSdkSettings>(DefaultPath));
            // The manager still holds the moved object, because its settings field is an object
            // reference and not a path.
            Assert.AreSame(settings, manager.Settings);
            Assert.AreEqual("COM7", manager.Config.PortName);
        }

        /// <summary>
        /// One case lies outside the Assets folder and the other has the wrong extension; both must
        /// be refused.
        /// </summary>
        [TestCase("Packages/Face.asset")]
        [TestCase("Assets/Face.txt")]
        public void Save_ToAPathThatIsNotAnAssetUnderAssets_ShowsTheDialogAndMovesNothing(string path)
        {
            Step(() => UnityHost.RunMenu(Menu + "Settings"));
            string printed = Step(() =>
            {
                UnityHost.Type(path);
                UnityHost.Click("Save");
            });

            StringAssert.Contains("must be an .asset file inside the Assets folder", printed);
            // The asset still sits at the default path, so the refused save moved nothing.
            Assert.IsNotNull(AssetDatabase.LoadAssetAtPath<FaceSdkSettings>(DefaultPath));
        }

        [Test]
        public void CreateManager_WithNone_CreatesOneBoundToTheSettings()
        {
            Step(() => UnityHost.RunMenu(Menu + "Create or Update Manager"));
            // Single throws unless exactly one manager exists, so this also checks that only one
            // was created.
            FaceModuleManager manager = Managers().Single();

            Assert.AreSame(AssetDatabase.LoadAssetAtPath<FaceSdkSettings>(DefaultPath), manager.Settings);
            Assert.AreEqual("COM3", manager.Config.PortName);
        }

        [Test]
        public void CreateManager_WithOne_RebindsIt_AndWithTwo_ChangesNothing()
        {
            FaceModuleManager first = (FaceModuleManager)UnityHost.Add("FaceModuleManager");
            string printed = Step(() => UnityHost.RunMenu(Menu + "Create or Update Manager"));

            // With one manager already in the scene, the menu rebinds it instead of adding
            // another.
            Assert.AreEqual(1, Managers().Length);
            Assert.AreSame(AssetDatabase.LoadAssetAtPath<FaceSdkSettings>(DefaultPath), first.Settings);
            StringAssert.Contains("already contains a FaceModuleManager", printed);

            FaceModuleManager second = (FaceModuleManager)UnityHost.Add("FaceModuleManager");
            printed = Step(() => UnityHost.RunMenu(Menu + "Create or Update Manager"));

            // With two managers the menu binds neither: the second keeps no settings, both are
            // selected, and the message names the problem.
            Assert.AreEqual(2, Managers().Length);
            Assert.IsNull(second.Settings);
            CollectionAssert.AreEquivalent(new Object[] { first, second }, Selection.objects);
            StringAssert.Contains("multiple FaceModuleManager instances", printed);
        }

        [Test]
        public void Diagnostics_ShowsPackageAndSceneRows()
        {
            Step(() => UnityHost.RunMenu(Menu + "Create or Update Manager"));
            Step(() => UnityHost.RunMenu(Menu + "Settings"));
            // A port of a single space turns the Serial port row into a Check. The space is drawn
            // between the separator and "@", which gives "|   @ 115200 / 4096".
            Step(() => UnityHost.Set("m_portName", " "));
            string drawn = Step(() => UnityHost.RunMenu(Menu + "Diagnostics"));

            foreach (string row in new[] { "Package manifest", "Runtime assembly", "Editor assembly", "Tests assembly" })
            {
                StringAssert.Contains("OK | " + row + " |", drawn);
            }

            StringAssert.Contains("OK | Manager count | 1", drawn);
            StringAssert.Contains("OK | Manager settings | " + DefaultPath, drawn);
            StringAssert.Contains("Check | Serial port |   @ 115200 / 4096", drawn);
            // This row reads Disabled because the asset's editor serial flag starts false.
            StringAssert.Contains("OK | Editor serial | Disabled", drawn);
        }

        [Test]
        public void Diagnostics_ShowsTheLicenceRows()
        {
            string missing = Step(() => UnityHost.RunMenu(Menu + "Diagnostics"));
            WriteLicence("2000-01-01 00:00:00");
            // An empty step only redraws the open Diagnostics window, so the licence rows below
            // come from a fresh check at draw time.
            string drawn = Step(() => { });

            StringAssert.Contains("Check | License file |", missing);
            StringAssert.Contains("Check | License status | License expired", drawn);
            StringAssert.Contains("OK | License ID | L-1", drawn);
            // The 2000 expiry lies in the past, so the floored day count is negative.
            StringAssert.IsMatch(@"OK \| Remaining days \| -\d+", drawn);
        }

        /// <summary>
        /// With no file the result is NotFound. Month 13 fails the exact date parse, which gives
        /// Invalid. A 2000 expiry is past, which gives Expired. A 2999 expiry passes the date
        /// checks but stops at the key step, because "k1" is not in the empty trusted-key table,
        /// which gives InvalidSignature.
        /// </summary>
        [TestCase(null, FaceLicenseStatus.NotFound)]
        [TestCase("2026-13-01 00:00:00", FaceLicenseStatus.Invalid)]
        [TestCase("2000-01-01 00:00:00", FaceLicenseStatus.Expired)]
        [TestCase("2999-01-01 00:00:00", FaceLicenseStatus.InvalidSignature)]
        public void Licence_IsRefused_WithItsReason_AndKeepsItsPayload(string expireAt, FaceLicenseStatus expected)
        {
            if (expireAt != null)
            {
                WriteLicence(expireAt);
            }

            Assert.AreEqual(expected, FaceLicenseManager.LoadAndVerify(FaceLicenseManager.GetDefaultLicensePath()));
            Assert.IsNotEmpty(FaceLicenseManager.LastError);
            // The payload is kept once it parses, so even a refused licence reports its expiry.
            // With no file, both sides are null through ?.
            Assert.AreEqual(expireAt, FaceLicenseManager.Payload?.expireAt);
        }

        // In play mode the manager is also told to apply the settings, after the serialized copy.
        [TestCase(false)]
        [TestCase(true)]
        public void SavedSettings_ReachEveryConfigValue(bool playing)
        {
            FaceModuleManager manager = (FaceModuleManager)UnityHost.Add("FaceModuleManager");
            if (playing)
            {
                // Play mode is entered before the window opens, so Save runs while the manager is
                // playing.
                UnityHost.Play();
            }

            Step(() => UnityHost.RunMenu(Menu + "Settings"));
            Step(() =>
            {
                UnityHost.Set("m_transportMode", "Mock");
                UnityHost.Set("m_useMockInEditor", "false");
                UnityHost.Set("m_portName", "COM7");
                UnityHost.Set("m_baudRate", "9600");
                UnityHost.Set("m_readBufferSize", "1024");
                UnityHost.Set("m_useEditorSerialDebugParameters", "true");
                UnityHost.Set("m_editorPortName", "COM8");
                UnityHost.Set("m_editorBaudRate", "19200");
                UnityHost.Set("m_editorReadBufferSize", "2048");
                UnityHost.Set("m_mockResponseDelayFrames", "3");
                UnityHost.Set("m_autoVerifyOnOpen", "true");
                // This is parsed with the invariant culture into the float field; the config then
                // keeps 2, as asserted below.
                UnityHost.Set("m_autoVerifyTimeout", "2.5");
                UnityHost.Set("m_autoVerifyResultIntervalMs", "250");
                UnityHost.Set("m_stopAutoVerifyBeforeExclusiveCommand", "false");
                UnityHost.Set("m_exclusiveCommandPolicy", "Reject");
                UnityHost.Set("m_rawLogEnabled", "true");
            });
            Step(() => UnityHost.Click("Save"));
            FaceModuleConfig config = manager.Config;

            Assert.AreEqual(FaceTransportMode.Mock, config.TransportMode);
            Assert.IsFalse(config.UseMockInEditor);
            Assert.AreEqual("COM7", config.PortName);
            Assert.AreEqual(9600, config.BaudRate);
            Assert.AreEqual(1024, config.ReadBufferSize);
            Assert.IsTrue(config.UseEditorSerialDebugParameters);
            Assert.AreEqual("COM8", config.EditorPortName);
            Assert.AreEqual(19200, config.EditorBaudRate);
            Assert.AreEqual(2048, config.EditorReadBufferSize);
            Assert.AreEqual(3, config.MockResponseDelayFrames);
            Assert.IsTrue(config.AutoVerifyOnOpen);
            Assert.AreEqual(2, config.AutoVerifyTimeout);
            Assert.AreEqual(250, config.AutoVerifyResultIntervalMs);
            Assert.IsFalse(config.StopAutoVerifyBeforeExclusiveCommand);
            Assert.AreEqual(FaceExclusiveCommandPolicy.Reject, config.ExclusiveCommandPolicy);
            Assert.IsTrue(config.RawLogEnabled);
        }

        // Runs one step, then draws every open window as the host does; returns what was printed.
        private string Step(Action step)
        {
            // Clearing first makes each Step return only what its own action and redraw printed.
            m_output.GetStringBuilder().Clear();
            step();
            UnityHost.DrawWindows();
            return m_output.ToString();
        }

        private static FaceModuleManager[] Managers()
        {
            return Object.FindObjectsOfType<FaceModuleManager>(true);
        }

        private static void WriteLicence(string expireAt)
        {
            // The payload leaves out customerId and features, which the loader does not check.
            string payload = "{\"licenseId\":\"L-1\",\"schemaVersion\":1,\"algorithm\":\"RSA-SHA256\",\"keyId\":\"k1\","
                + "\"issuedAt\":\"2026-01-01 00:00:00\",\"expireAt\":\"" + expireAt + "\"}";
            string path = FaceLicenseManager.GetDefaultLicensePath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // This signature is never verified in these cases, because each one stops at an
            // earlier check.
            File.WriteAllText(path, "{\"payload\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(payload)) + "\",\"signature\":\"AA==\"}");
        }
    }
}
