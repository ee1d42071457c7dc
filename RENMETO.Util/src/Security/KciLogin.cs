using System.Security.Cryptography;
using RENMETO.Util;

namespace RENMETO.Util.Security
{
}
