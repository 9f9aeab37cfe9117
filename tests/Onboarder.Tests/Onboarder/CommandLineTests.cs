/*
 * Checks that Parse keeps the last /culture: value despite an empty and a /log argument in
 * between, and that Parse(null) returns false and leaves the earlier culture in place.
 */
using Xunit;

namespace Onboarder.Tests.Onboarder
{
    public class CommandLineTests
    {
        [Fact]
        public void Parse_TakesTheLastCultureArgument_AndKeepsItWhenArgumentsAreMissing()
        {
            global::Onboarder.CommandLine commandLine = new global::Onboarder.CommandLine();

            Assert.True(commandLine.Parse(new[] { "/culture:fr-FR", "", "/log", "/culture:de-DE" }));
            Assert.Equal("de-DE", commandLine.Culture);

            Assert.False(commandLine.Parse(null));
            Assert.Equal("de-DE", commandLine.Culture);
        }
    }
}
