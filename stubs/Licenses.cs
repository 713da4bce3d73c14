// Stand-in for the License class of all eight Aspose libraries (Words, Cells, Pdf, Diagram, Email,
// Slides, Tasks, Imaging). It hands nothing on: no licence is ever accepted.
using System;
using System.IO;

namespace Stubs
{
    public abstract class RefusingLicense
    {
        /// <summary>
        /// Always refuses: the stand-ins accept no licence.
        /// </summary>
        public void SetLicense(Stream stream)
        {
            throw new InvalidOperationException("The licence is not accepted: this build runs on stand-ins of the libraries.");
        }
    }
}

namespace Aspose.Words
{
    public class License : Stubs.RefusingLicense
    {
    }
}

namespace Aspose.Cells
{
    public class License : Stubs.RefusingLicense
    {
    }
}

namespace Aspose.Pdf
{
    public class License : Stubs.RefusingLicense
    {
    }
}

namespace Aspose.Diagram
{
    public class License : Stubs.RefusingLicense
    {
    }
}

namespace Aspose.Email
{
    public class License : Stubs.RefusingLicense
    {
    }
}

namespace Aspose.Slides
{
    public class License : Stubs.RefusingLicense
    {
    }
}

namespace Aspose.Tasks
{
    public class License : Stubs.RefusingLicense
    {
    }
}

namespace Aspose.Imaging
{
    public class License : Stubs.RefusingLicense
    {
    }
}
