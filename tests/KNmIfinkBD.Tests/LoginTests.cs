/*
 * Points a fresh KNmIfink at the server and logs in twice. The right password is expected to give
 * 0 and the user in a one-item array. A wrong one is expected to give 1 and the server's refusal
 * text.
 */
using Xunit;

namespace KNmIfinkBD.Tests
{
    public class LoginTests
    {
        [Fact]
        public void ProgramLogin_AcceptsTheServersUserAndRefusesAWrongPassword()
        {
            using (StandInServer server = new StandInServer())
            {
                KNmIfink kactus = new KNmIfink();
                kactus.Set_Appserver("localhost", server.Port);
                object output;
                string error;

                Assert.Equal(0, kactus.ProgramLogin(new object[] { StandInServer.User, StandInServer.Password }, out output, out error));
                Assert.Equal(new object[] { StandInServer.User }, output);

                Assert.Equal(1, kactus.ProgramLogin(new object[] { StandInServer.User, "otra" }, out output, out error));
                Assert.Equal("Usuario o clave incorrectos", error);
                kactus.Dispose();
            }
        }
    }
}
