/*
 * Tests the disc label add-on's PageData and the paper check of its EditView without WPF. DiscPage
 * builds a page with two ring sizes, two page details and the second detail as the current page.
 * AssertSameDiscPage compares exactly the fields that Clone and an XmlSerializer round trip are
 * expected to keep: both sizes, the current page id, and the detail page ids in order.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.DiscLabelPrint.Main;
using Xunit;
using PageData = Selnevel.VeinApp.FuncUnit.DiscLabelPrint.Main.PageData;

namespace Selnevel.VeinApp.AddOns.Tests.DiscLabelPrint
{
    // Mono cannot load PageManager (its CreateThumbnail override returns the host's image control, a WPF Image) nor
    // DataManager (its constructor builds a serializer whose XmlInclude names WPF brushes), so the undo snapshot
    // and the per-paper size settings are not reached here.
    public class DiscLabelPrintTests
    {
        private static PageData DiscPage()
        {
            // The current page is the second detail, not the first.
            var data = new PageData { OutsideSize = 116000, InsideSize = 23000, CurrentPageId = "p2" };
            data.DetailData.Add(new PageDetailData { PageId = "p1" });
            data.DetailData.Add(new PageDetailData { PageId = "p2" });
            return data;
        }

        private static void AssertSameDiscPage(PageData expected, PageData actual)
        {
            Assert.Equal(expected.OutsideSize, actual.OutsideSize);
            Assert.Equal(expected.InsideSize, actual.InsideSize);
            Assert.Equal(expected.CurrentPageId, actual.CurrentPageId);
            // Only the details' page ids are compared, in order.
            Assert.Equal(expected.DetailData.Select(d => d.PageId), actual.DetailData.Select(d => d.PageId));
        }

        [Fact]
        public void EditScreenTakesTheFourDiscPapersOnly()
        {
            var accessor = new AddOnEditMainBase();
            // The accessor is initialised with a new BaseUnitController before EditView is built
            // over it.
            accessor.Initialize(new BaseUnitController());
            var editView = new EditView(accessor);

            Assert.All(new[] { "Disc12cm", "Disc12cmSmall", "Disc8cm", "Disc8cmSmall" }, paper => Assert.True(editView.CheckPaperSize(paper)));
            // Lower-case disc12cm and the shorter Disc12 are refused, so only the four exact names
            // above pass.
            Assert.All(new[] { "A4", "disc12cm", "Disc12" }, paper => Assert.False(editView.CheckPaperSize(paper)));
        }

        [Fact]
        public void CloneKeepsTheRingSizesAndCopiesThePageDetails()
        {
            var data = DiscPage();

            var clone = Assert.IsType<PageData>(data.Clone());

            AssertSameDiscPage(data, clone);
            // None of the cloned details is found in the original list by Contains, so the details
            // are copied and not shared.
            Assert.DoesNotContain(clone.DetailData, data.DetailData.Contains);
            // An empty CurrentPageId comes back from Clone as null.
            Assert.Null(new PageData { CurrentPageId = string.Empty }.Clone().CurrentPageId);
        }

        [Fact]
        public void XmlRoundTripKeepsTheRingSizesAndThePageDetails()
        {
            var data = DiscPage();
            // No extra types are given because the details here are plain PageDetailData.
            var serializer = new XmlSerializer(typeof(PageData));
            var writer = new StringWriter();

            serializer.Serialize(writer, data);
            var read = (PageData)serializer.Deserialize(new StringReader(writer.ToString()));

            AssertSameDiscPage(data, read);
        }
    }
}
