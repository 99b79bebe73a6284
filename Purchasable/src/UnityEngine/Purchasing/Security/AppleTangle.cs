/*
 * Holds a fixed byte payload as a Base64 string together with an index table and an integer key.
 * Data returns the array produced by passing these three static values to a helper. The stored
 * string is decoded once, when the static fields initialize.
 */
using System;


namespace UnityEngine.Purchasing.Security {
    public class AppleTangle
    {
        public AppleTangle()
        {
        }

        /// <summary>
        /// Decoded from Base64 once, when the class is first used; the same array is passed on
        /// every Data call.
        /// </summary>
        static byte[] data = Convert.FromBase64String("Oj9pITI4KjgoF+xVe6hKNcLIV7HlCkP9u2nlm6WFDn7H5OlNokKdbmWbOTVAK3xqLSJI74u3Hwd7n+lTDL44hwy+P5+cPz49Pj49PgwxOjU6DDM6P2khLz09wzg5DD89PcMMITQXOj05OTs+PSoiVEhITE8GExNLjQxk0GY4DrBUj7Mh4llPw1tiWYBIVVpVX11IWRxeRRxdUkUcTF1OSEYMvj1KDDI6P2khMz09wzg4Pz49s0+9XPonZzUTro7EeHTMXASiKckY3tfti0zjM3ndG/bNUUTR24krK7clteLFd1DJO5ceDD7UJALEbDXvKgwoOj9pOD8vMX1MTFBZHG5TU0hbszSIHMv3kBAcU0yKAz0MsIt/8zk8P749MzwMvj02Pr49PTzYrZU1qaJGMJh7t2foKgsP9/gzcfIoVe0cf30Mvj0eDDE6NRa6dLrLMT09PXlCI3BXbKp9tfhIXjcsv327D7a9iQaRyDMyPK43jR0qEkjpADHnXipSWBxfU1JYVUhVU1JPHFNaHElPWbwoF+xVe6hKNcLIV7ESfJrLe3FDDC06P2k4Ni82fUxMUFkcdVJfEg2+PTw6NRa6dLrLX1g5PQy9zgwWOjvQQQW/t28c7wT4jYOmczZXwxfAdeRKow8oWZ1LqPURPj89PD2fvj0TDL3/OjQXOj05OTs+Pgy9iia9jxa6dLrLMT09OTk8DF4NNww1Oj9pTl1fSFVfWRxPSF1IWVFZUkhPEgz8Xw9LywY7EGrX5jMdMuaGTyVziQ8KZgxeDTcMNTo/aTg6Lz5pbw0vARpbHLYPVssxvvPi158TxW9WZ1gxOjUWunS6yzE9PTk5PD++PT08YBJ8mst7cUM0YgwjOj9pIR84JAwqHFNaHEhUWRxIVFlSHF1MTFBVX11LSxJdTExQWRJfU1ETXUxMUFlfXZTgQh4J9hnp5TPqV+ieGB8ty52QiyeBr34YLhb7MyGKcaBiX/R3vCuCyE+n0u5YM/dFcwjkngLFRMNX9Dg6Lz5pbw0vDC06P2k4Ni82fUxMl59Nrntvaf2TE32PxMffTPHan3BFHF1PT0lRWU8cXV9fWUxIXVJfWW5ZUFVdUl9ZHFNSHEhUVU8cX1lOCqVwEUSL0bCn4M9Lp85K7ksMc/1IVFNOVUhFDSoMKDo/aTg/LzF9TEN9lKTF7fZaoBhXLeyfh9gnFv8jVVpVX11IVVNSHH1JSFRTTlVIRQ0zoQHPF3UUJvTC8omFMuViIOr3AfUlTslhMulDY6fOGT+GabNxYTHNI7m/uSelAXsLzpWnfLIQ6I2sLuQjrecie2zXOdFiRbgR1wqea3Bp0FBZHHVSXxINGgwYOj9pODcvIX1MCQ4NCAwPCmYrMQ8JDA4MBQ4NCAwcXVJYHF9ZTkhVWlVfXUhVU1IcTExQWRx/WU5IVVpVX11IVVNSHH1JEBxfWU5IVVpVX11IWRxMU1BVX0VeUFkcT0hdUlhdTlgcSFlOUU8cXRoMGDo/aTg3LyF9TExQWRx/WU5ITFBZHG5TU0gcf30MIisxDAoMCA5YCR8pdyllIY+oy8qgovNshv1kbDRiDL49LTo/aSEcOL49NAy+PTgMbJa26ebYwOw1OwuMSUkd");
        /// <summary>
        /// Passed unchanged along with data and key; only the helper reads its entries.
        /// </summary>
        static int [] order = new int[] { 30,58,52,30,29,35,26,39,28,55,53,16,12,21,14,18,21,25,23,43,32,55,34,51,27,37,58,46,57,57,56,47,47,41,36,54,59,50,52,46,40,52,48,54,50,55,59,54,49,51,56,59,55,57,56,59,57,58,58,59,60 };
        static int key = 60;

        /// <summary>
        /// Each call runs the helper again on the shared arrays and returns its result; the class
        /// holds no other state.
        /// </summary>
        public static byte[] Data() {
        	return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
