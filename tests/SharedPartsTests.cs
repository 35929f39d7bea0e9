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

            // The value comes back as a boxed int, so the cast to the enum turns the given 3 into
            // a tab page.
            Assert.Equal(SETTINGS_TAB_PAGE.TAB_CATEG_PAGE, (SETTINGS_TAB_PAGE)parser["page"]);
            Assert.Equal(7, (int)parser["login"]);
            Assert.Null(parser["macro"]);
            Assert.Null(parser["profile"]);
            // "x" does not parse as the int this switch was added with, so it reads as null, like
            // an absent switch.
            Assert.Null(parser["tag"]);
        }

        [Fact]
        public void PasswordStrengthRisesFromNoneToBest()
        {
            Assert.Equal(PASSWORD_STRENGTH.PS_NON, WRTools.GetPasswordStrength(""));
            Assert.Equal(PASSWORD_STRENGTH.PS_WEAK, WRTools.GetPasswordStrength("abc12"));
            // Each input adds one trait to the one before: more length, then an upper-case letter,
            // then a symbol with more length.
            Assert.Equal(PASSWORD_STRENGTH.PS_MEDIUM, WRTools.GetPasswordStrength("abcdef12"));
            Assert.Equal(PASSWORD_STRENGTH.PS_STRONG, WRTools.GetPasswordStrength("Abcdef12"));
            Assert.Equal(PASSWORD_STRENGTH.PS_BEST, WRTools.GetPasswordStrength("Abcdef12!xyz"));
        }

        // RL.dll refuses (stubs/native/RL.c): no licence, so the demo state.
        [Fact]
        public void IsDemoVRSReportsDemoWhenTheLicenceLibraryRefuses()
        {
            Assert.True(WRTools.IsDemoVRS());
        }
    }
}
