/*
 * Exposes the SecurityProtocolType members Tls12, Tls11 and SystemDefault as constants of a static
 * class.
 */
namespace System.Net
{
  public static class SecurityProtocolTypeExtensions
  {
    public const SecurityProtocolType Tls12 = System.Net.SecurityProtocolType.Tls12;
    public const SecurityProtocolType Tls11 = System.Net.SecurityProtocolType.Tls11;
    public const SecurityProtocolType SystemDefault = System.Net.SecurityProtocolType.SystemDefault;
  }
}
