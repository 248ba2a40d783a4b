/*
 * Tests the collage print add-on without WPF. It follows the proposal command-line path through
 * ProposalData.CreateProposalProject, checked only through IsSuccess. It also tests PageManager's
 * time frame calculation: a layout file with three timeslice elements and three empty photos with
 * set modification dates feed a DataManager over the temporary folder. GetTimeInfo's result then
 * goes to XmlHelper.AddTimeInfoToLayoutInfo, and the timeinfo elements that call adds are read
 * back.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.CollagePrint.Main;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Project;
using Selnevel.VeinApp.Helper.Template;
using Xunit;

namespace Selnevel.VeinApp.AddOns.Tests.CollagePrint
{
    public class CollagePrintTests : ProposalFolderTest
    {
        // AddOnMain overrides CreateView(Window, ...), so Mono cannot load it: these follow ExecuteCommandLine's
        // proposal branch through the classes it calls. EditView.CreateProposalProject opens the folder's project
        // and shows its first page (WPF), so Mono stops before it.
        [Fact]
        public void CommandLineFindsTheProposalFolder()
        {
            string proposalPath;
            Assert.True(VAResultCode.IsSuccess(ProposalData.CreateProposalProject(Options(ProposalFile(folder)), out proposalPath)));
            Assert.Equal(folder, proposalPath);
        }

        [Fact]
        public void CommandLineErrors()
        {
            string proposalPath;
            Assert.False(VAResultCode.IsSuccess(ProposalData.CreateProposalProject(Options(null), out proposalPath)));
            Assert.False(VAResultCode.IsSuccess(ProposalData.CreateProposalProject(Options(Path.Combine(folder, "missing.txt")), out proposalPath)));
            // A proposal file whose first line names a missing folder also fails, as do the
            // missing -d option and the missing proposal file above.
            Assert.False(VAResultCode.IsSuccess(ProposalData.CreateProposalProject(Options(ProposalFile(Path.Combine(folder, "missing"))), out proposalPath)));
        }

        [Fact]
        public void TimeFrameSpreadsThePhotoDatesOverTheTimeSlices()
        {
            var cpx = Path.Combine(folder, "layout.cpx");
            // The two default-base slices together cover 0 to 4 and the b slice covers 1 to 2; the
            // expected output has one timeinfo per base, with the default base written as an empty
            // base attribute.
            new XDocument(new XElement("cpx",
                new XElement("timeslice", new XAttribute("Base", "default"), new XAttribute("from", "0"), new XAttribute("len", "2")),
                new XElement("timeslice", new XAttribute("Base", "default"), new XAttribute("from", "2"), new XAttribute("len", "2")),
                new XElement("timeslice", new XAttribute("Base", "b"), new XAttribute("from", "1"), new XAttribute("len", "1")))).Save(cpx);
            var dataManager = new DataManager();
            // The days are listed out of order; the expected values depend only on the earliest
            // and latest dates, March 1 and March 9, 8 days apart.
            foreach (var day in new[] { 1, 9, 5 })
            {
                var photo = Path.Combine(folder, day + ".jpg");
                File.WriteAllText(photo, "");
                // The photos are empty files, so their dates come only from the last write time
                // set here.
                File.SetLastWriteTime(photo, new DateTime(2024, 3, day));
                dataManager.PreviewListAllPicturePath.Add(photo);
            }
            // Initialize takes null as its first argument and a ProjectManager rooted at the
            // temporary folder, and must report success.
            Assert.True(dataManager.Initialize(null, new ProjectManager(null, null) { ProjectRootDirectory = new DirectoryInfo(folder) }));
            var pageManager = (PageManager)dataManager.PageManager;
            Assert.IsType<CollageWorkManager>(pageManager.WorkManager);
            // The page manager is pointed at the layout just written only after Initialize has
            // built it.
            pageManager.DefaultLayoutPath = cpx;

            var timeInfo = pageManager.GetTimeInfo(0);
            // For the default base, 8 days over 4 slice units gives 2 days a unit starting at
            // slice 0, March 1. For base b, the 8 days fill its one unit, so the start is one unit
            // before March 1: 2024/02/22.
            var info = XDocument.Parse(XmlHelper.AddTimeInfoToLayoutInfo("<layout/>", cpx, timeInfo)).Root.Elements("timeinfo");

            // 8 days over slices 0..4 give 2 days a slice from March 1; slice 1..2 of base b starts a day earlier
            Assert.Collection(info,
                e => Assert.Equal(new[] { "", "2024/03/01 00:00:00", "0000/00/02 00:00:00" }, new[] { (string)e.Attribute("base"), (string)e.Attribute("start"), (string)e.Attribute("unit") }),
                e => Assert.Equal(new[] { "b", "2024/02/22 00:00:00", "0000/00/08 00:00:00" }, new[] { (string)e.Attribute("base"), (string)e.Attribute("start"), (string)e.Attribute("unit") }));
        }
    }
}
