// Stand-in for the product registration client (REST.Register), which sends a registration from
// the PC to the maker's internet server. That server cannot be had here: the registration is
// recorded in memory and answered as the server would, refusing one without a name, an e-mail
// address or a serial number.
using System;
using System.Collections.Generic;

namespace REST
{
    public static class Register
    {
        public enum RegisterResult { Success, NoSuccess }

        /// <summary>
        /// Registrations received: first name, last name, e-mail, serial number, language, country,
        /// device type and MAC address.
        /// </summary>
        public static readonly List<string[]> Registrations = new List<string[]>();

        public static RegisterResult ExecuteRegistration(string[] parameters, object proxy, object credentials, object callback)
        {
            if (parameters == null || parameters.Length < 4 || Array.FindIndex(parameters, 0, 4, String.IsNullOrEmpty) >= 0)
                return RegisterResult.NoSuccess;
            lock (Registrations)
                Registrations.Add((string[])parameters.Clone());
            return RegisterResult.Success;
        }
    }
}
