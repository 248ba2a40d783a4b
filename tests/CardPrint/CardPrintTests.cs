/*
 * Tests the card print add-on without WPF. Three tests drive ProposalData.CreateProposalProject
 * with option dictionaries and proposal files from the ProposalFolderTest base, checking the exact
 * result code and the folder it hands back. One test checks the embedded resources. Two tests
 * build a two-page card with Card() and check that GetPageDetailData copies its pages as
 * CardPageDetailData, and that XmlSerializer round-trips their positions and view ids.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.CardPrint.Main;
using Xunit;

namespace Selnevel.VeinApp.AddOns.Tests.CardPrint
{
    public class CardPrintTests : ProposalFolderTest
    {
        // AddOnMain (CreateView(Window, ...)) and DataManager (CreatePrintView, the save data's WPF XmlIncludes) cannot
        // load under Mono: these follow ExecuteCommandLine's proposal branch as far as ProposalData.
        [Fact]
        public void CommandLineGivesTheProposalFolder()
        {
            string proposalPath;
            // The proposal file's first line is the temporary folder itself, which exists, so the
            // call succeeds and returns that folder.
            var ret = ProposalData.CreateProposalProject(Options(ProposalFile(folder)), out proposalPath);

            // Success is compared as an exact code carrying the FlowManager module, not only
            // through IsSuccess.
            Assert.Equal(VAResultCode.Success(VAResultCode.Module.FlowManager), ret);
            Assert.Equal(folder, proposalPath);
        }

        [Fact]
        public void CommandLineErrors()
        {
            string proposalPath;
            var invalidArgument = VAResultCode.Error(VAResultCode.Module.FlowManager, VAResultCode.Result.InvalidArgument);
            // A missing -d option and a -d naming a file that does not exist both give
            // InvalidArgument.
            Assert.Equal(invalidArgument, ProposalData.CreateProposalProject(Options(null), out proposalPath));
            Assert.Equal(invalidArgument, ProposalData.CreateProposalProject(Options(Path.Combine(folder, "missing.txt")), out proposalPath));
            // A readable proposal file whose first line names a missing folder gives
            // IllegalPostState rather than InvalidArgument.
            Assert.Equal(VAResultCode.Error(VAResultCode.Module.FlowManager, VAResultCode.Result.IllegalPostState),
                ProposalData.CreateProposalProject(Options(ProposalFile(Path.Combine(folder, "missing"))), out proposalPath));
        }

        // The host reads the new project's name from the edit screen's first resource manager.
        [Fact]
        public void EditViewResourcesAreEmbedded()
        {
            Assert.Equal("Card", Selnevel.VeinApp.FuncUnit.CardPrint.Main.Properties.Resources.NewProjectName);
            // With createIfNotExists true and tryParents false, GetResourceSet returns null unless
            // the invariant set itself can be loaded, so NotNull shows the neutral resources are
            // present.
            Assert.NotNull(Selnevel.VeinApp.FuncUnit.CardPrint.CardPrintRes.Resources.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, false));
        }

        // A card as PageManager's CreatePageDetailDataAndThumbnail makes it: a Left and a Right page of one card view.
        private static PageData Card()
        {
            var pageData = new PageData();
            // The arguments follow the order compared below: id, layout, horizontal and vertical
            // scroll, fit flag, scale, card view id, position; both pages carry the left page's id
            // "p1" as their view id.
            pageData.DetailData.Add(new CardPageDetailData("p1", "layout.cpx", 1, 2, true, 0.5, "p1", CardPagePosition.Left));
            pageData.DetailData.Add(new CardPageDetailData("p2", "layout.cpx", 3, 4, false, 0.75, "p1", CardPagePosition.Right));
            pageData.CurrentPageId = "p1";
            return pageData;
        }

        [Fact]
        public void PageDetailsCloneAsCardPages()
        {
            var card = Card();

            // the undo snapshot of a layout change clones both pages
            var snapshot = new PageData();
            snapshot.DetailData.Add(card.GetPageDetailData("p1", true));
            snapshot.DetailData.Add(card.GetPageDetailData("p2", true));
            // Changing the original after the snapshot is taken lets the assertions show the copy
            // still holds "layout.cpx".
            card.DetailData[1].PageLayout = "other.cpx";

            var right = Assert.IsType<CardPageDetailData>(snapshot.DetailData[1]);
            Assert.NotSame(card.DetailData[1], right);
            // The integers 3 and 4 come back as 3.0 and 4.0, so the scroll values are stored as
            // doubles.
            Assert.Equal(new object[] { "p2", "layout.cpx", 3.0, 4.0, false, 0.75, "p1", CardPagePosition.Right },
                new object[] { right.PageId, right.PageLayout, right.PageScrollBarH, right.PageScrollBarV, right.FitScaleFlg, right.NowScale, right.CardPageViewId, right.Position });
            Assert.Equal(CardPagePosition.Left, ((CardPageDetailData)snapshot.DetailData[0]).Position);

            Assert.Same(card.DetailData[0], card.GetPageDetailData("p1", false));
            // An unknown id gives null even when a copy is asked for.
            Assert.Null(card.GetPageDetailData("p3", true));
        }

        [Fact]
        public void SavedPageDataKeepsThePositions()
        {
            // The extra type list lets the serializer handle the derived CardPageDetailData items
            // in DetailData and read them back as that type, which the casts below rely on.
            var serializer = new XmlSerializer(typeof(PageData), new[] { typeof(CardPageDetailData) });
            var stream = new MemoryStream();
            serializer.Serialize(stream, Card());
            // The stream is rewound so the reader starts at the written XML.
            stream.Position = 0;

            var read = (PageData)serializer.Deserialize(stream);

            Assert.Equal("p1", read.CurrentPageId);
            // Cast throws if any item came back as another detail type, so this also checks the
            // derived type survived.
            Assert.Equal(new[] { CardPagePosition.Left, CardPagePosition.Right }, read.DetailData.Cast<CardPageDetailData>().Select(d => d.Position).ToArray());
            Assert.Equal(new[] { "p1", "p1" }, read.DetailData.Cast<CardPageDetailData>().Select(d => d.CardPageViewId).ToArray());
        }
    }
}
