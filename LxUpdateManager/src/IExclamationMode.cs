/*
 * Contract for objects that refresh their exclamation mode on request.
 */
namespace Tallatix.InternetUpdate
{
  public interface IExclamationMode
  {
    void UpdateExclamationMode();
  }
}
