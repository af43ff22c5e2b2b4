// Stand-in for the maker's licence component (Licenses.dll), which can't be had here.
// SDKForm.CheckLicense calls Validate() when Key.txt exists; this stand-in always refuses,
// so the licence check stays in force: no key is made and nothing passes it.
using System;

namespace Licenses
{
    public class Licenses
    {
        public string Validate()
        {
            throw new InvalidOperationException("no licence can be validated here: the licence component is a stand-in that always refuses");
        }
    }
}
