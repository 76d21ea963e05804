/*
 * Exposes the SslProtocols members Tls12 and Tls11 as constants of a static class.
 */
namespace System.Security.Authentication
{
  public static class SslProtocolsExtensions
  {
    public const System.Security.Authentication.SslProtocols Tls12 = System.Security.Authentication.SslProtocols.Tls12;
    public const System.Security.Authentication.SslProtocols Tls11 = System.Security.Authentication.SslProtocols.Tls11;
  }
}
