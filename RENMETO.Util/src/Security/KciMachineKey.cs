namespace RENMETO.Util.Security
{
}
