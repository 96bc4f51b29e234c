/*
 * Turns a scanned code string into a QrCode. decodeQr recognises a leading prefix, strips it and
 * passes the rest to decodeQrClassStyle. That method walks two-digit identifiers and fills Uid,
 * Quantity and CountryProductSite from fields that end in '@'. In the character-29 form, every
 * character with code 29 is first turned into '@'.
 */
using BoomReaderWPF.Model;

namespace BoomReaderWPF.Handlers
{
    internal class QrCodeDecoder
    {
        public static QrCode decodeQr(string code)
        {
            // The prefixes are tested in order, each with a fixed-length Substring. An empty
            // string, or a short one that passes no earlier test, throws
            // ArgumentOutOfRangeException; for example "]d" fails at the three-character test.
            if (code.Substring(0, 1).Equals("9"))
            {
                return decodeQrClassStyle(code);
            }
            else if (code.Substring(0, 3).Equals("]d2"))
            {
                return decodeQrClassStyle(code.Substring(3));
            }
            else if (code.Substring(0, 4).Equals("] d2"))
            {
                return decodeQrClassStyle(code.Substring(4));
            }
            else if (code.Substring(0, 2).Equals("d2"))
            {
                return decodeQrClassStyle(code.Substring(2));
            }
            else if (code[0] == 29)
            {
                code = code.Substring(1);
                string tmpcode = "";
                for (int i = 0; i < code.Length; i++)
                {
                    if (code[i] == 29)
                    {
                        tmpcode += "@";
                    }
                    else
                        tmpcode += code.Substring(i, 1);
                }
                return decodeQrClassStyle(tmpcode);
            }
            else
                return null;
        }

        /// <summary>
        /// Both ends are included.
        /// </summary>
        private static bool isBetween(int x, int lower, int upper)
        {
            return lower <= x && x <= upper;
        }

        /// <summary>
        /// Example: for "2015@90AB@", identifier 20 sets Quantity to "15" and pos to 5; identifier
        /// 90 then sets CountryProductSite to "AB" and pos to 10, which ends the loop. Each field
        /// must end in '@', or IndexOf returns -1 and Substring throws.
        /// </summary>
        private static QrCode decodeQrClassStyle(string code)
        {
            QrCode newCode = new QrCode(code);
                int pos = 0;
            string newCodeString = code; 
            while (pos<code.Length)
            {
                // Throws FormatException if the next two characters are not digits.
                int applicationIdentifier = int.Parse(newCodeString.Substring(0,2));
                 newCodeString = newCodeString.Substring(2);
                switch (applicationIdentifier)
                {
                    case 25:
                        {
                            // Here 3 is added rather than 2, because one character after the
                            // identifier is skipped before the Uid starts.
                            pos += 3;
                            int end = newCodeString.IndexOf("@");
                            newCode.Uid = newCodeString.Substring(1, end-1);
                            newCodeString = newCodeString.Substring(end + 1);
                            pos += end;
                            break;
                        }
                    case 20:
                        {
                            pos += 2;
                            int end = newCodeString.IndexOf("@");
                            newCode.Quantity = newCodeString.Substring(0, end);
                            newCodeString = newCodeString.Substring(end + 1);
                            pos += end + 1;
                            break;
                        }
                    case 90:
                        {
                            pos += 2;
                            int end = newCodeString.IndexOf("@");
                            newCode.CountryProductSite = newCodeString.Substring(0, end);
                            newCodeString = newCodeString.Substring(end + 1);
                            pos += end + 1;
                            break;
                        }
                    default:
                        // Any other identifier stops the loop, provided the code is shorter than
                        // 3000 characters; fields already read are kept.
                        pos = 3000;
                        break;
                }
            }
            return newCode;
        }

        /// <summary>
        /// Takes size characters starting at start, where size is the index of the first space at
        /// or after start; if there is no space, IndexOf returns -1 and Substring throws.
        /// </summary>
        private static string getClass90(string code, int start)
        {
            int size = code.IndexOf(" ", start);
            return code.Substring(start, size);
        }
    }
}
