/*
 * Declares an empty service class whose constructor does nothing.
 */
namespace RENMETO.Util.MCE
{
    public class Service
    {
        public Service()
        {
        }
    }
}
