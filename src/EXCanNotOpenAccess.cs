/*
 * Exception that Export throws when Access cannot open the given database file.
 */
using System;

namespace AccessExport
{
    class EXCanNotOpenAccess : Exception
    {
        public EXCanNotOpenAccess()
        {
        }
    }
}
