/*
 * Base for anything that receives button clicks, planet selections and confirmation answers; each
 * handler does nothing unless overridden.
 */
namespace Relativity
{
    public abstract class Messenger
    {
        public virtual void ButtonClicked(int button, Messenger clicker)
        {
        }

        public virtual void PlanetSelected(Planet planet, int selFlags)
        {
        }

        public virtual void SureResult(bool bResult, int passParam)
        {
        }
    }
}
