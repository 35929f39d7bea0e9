using BelveMex;
using Xunit;

namespace Tests
{
    public class SharedPartsTests
    {
        [Fact]
        public void ParserReadsTheSwitchesFormSetupAddsAndLeavesAbsentOrBadOnesNull()
        {
            // as formSetup.Main: the command line starts with the program, every switch is an int
            WRCmdLine.Parser parser = new WRCmdLine.Parser("\"/opt/Web Replay/BelveMex.exe\" /page:3 /login:7 /tag:x");
            foreach (string name in new[] { "page", "macro", "tag", "profile", "login" })
                parser.AddSwitch(name, name, typeof(int));
            parser.Parse();

            Assert.Equal(SETTINGS_TAB_PAGE.TAB_CATEG_PAGE, (SETTINGS_TAB_PAGE)parser["page"]);
            Assert.Equal(7, (int)parser["login"]);
            Assert.Null(parser["macro"]);
            Assert.Null(parser["profile"]);
            Assert.Null(parser["tag"]);
        }
    }
}
