/*
 * Checks three base utilities from a TestScene: the layer table that maps names to indices and bit
 * masks, the binary serializer used for dependency lists and save files, and the zip extension
 * that unpacks an update package while reporting progress. The file-based facts write under the
 * scene's device directory.
 */
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;
using Xunit;
using Zero.TelnoLio.Base;
using Zero.TelnoLio.Game;

namespace TelnoLio.Tests
{
    public class BaseTests : TestScene
    {
        [Fact]
        public void LayerMasksComeFromTheLayerTable()
        {
            Assert.Equal(LayerType.GetLayer("CullLv1"), LayerType.Layer_CullLv1_L);
            // GetMask ORs one bit per named layer, so the expected mask is built from the same
            // GetLayer lookups rather than from fixed numbers.
            Assert.Equal((1 << LayerType.GetLayer("Role")) | (1 << LayerType.GetLayer("CullLv6")), LayerType.GetMask("Role", "CullLv6"));
            Assert.Equal("NoCamera", LayerType.GetLayerName(LayerType.Layer_NoCamera_L));
        }

        [Fact]
        public void DependencyListSurvivesTheBinaryFormat()
        {
            var deps = new Dictionary<string, List<string>> { { "Zero/UI/A", new List<string> { "Zero/UI/Atlas/Global_Common" } } };
            var back = (Dictionary<string, List<string>>)SerializerUtils.BinaryDerialize(SerializerUtils.BinarySerialize(deps));
            Assert.Equal(deps["Zero/UI/A"], back["Zero/UI/A"]);
            // Bytes that are not a serialized graph give null instead of throwing.
            Assert.Null(SerializerUtils.BinaryDerialize(new byte[] { 1, 2, 3 }));
            // a save file that does not read back is closed again, so it can be written
            string bad = Path.Combine(device, "bad.bin");
            File.WriteAllBytes(bad, new byte[] { 1, 2, 3 });
            Assert.Null(SerializerUtils.LoadFile(bad));
            // Opening with FileShare.None fails if LoadFile still holds the file open, so this
            // line is the real check.
            new FileStream(bad, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }

        [Fact]
        public void UpdatePackageExtractsWithProgressAndSkipsIgnoredEntries()
        {
            var ms = new MemoryStream();
            using (var zip = new ZipFile())
            {
                zip.AddEntry("Zero/a.txt", "aaa");
                zip.AddEntry("pkg1.txt", "list");
                zip.Save(ms);
            }
            ms.Position = 0;
            var progress = new List<float>();
            using (var zip = ZipFile.Read(ms))
            {
                // The entry keyed true is not written to disk but can still be read from the
                // archive, as the next two assertions show.
                zip.ExtractAllEx(device, progress.Add, new Dictionary<string, bool> { { "pkg1.txt", true } });
                Assert.Equal("list", zip.GetEntryStrContent("pkg1.txt"));
            }
            Assert.Equal("aaa", File.ReadAllText(Path.Combine(device, "Zero/a.txt")));
            Assert.False(File.Exists(Path.Combine(device, "pkg1.txt")));
            Assert.True(progress.Count > 0);
        }
    }
}
