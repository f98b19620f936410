/*
 * Screens one company address per call through a WCF SOAP client. SetAuthentification builds the
 * client with HTTPS transport and basic authentication, and prepares a request holding the
 * mandator and search profile. It must run before Verify, which otherwise finds client and req
 * null. Verify puts a single entity into that shared request, sends it, and copies the state, the
 * hit information and the first hit's fields into a dictionary.
 */
using DalreRel.Tools.Misc.IZ3AddressScreening;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace DalreRel.Tools.Misc
{
    public class Z3AdressScreening
    {
        public Z3AddressScreeningClient client;
        public addressScreeningRequest req;

        public void SetAuthentification(string cUrl, string cUser, string cPass, string cMandant, string cProfile)
        {
            BasicHttpBinding binding = new BasicHttpBinding();
            // Transport mode requires an https endpoint address; an http address is rejected.
            binding.Security.Mode = BasicHttpSecurityMode.Transport;
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;

            EndpointAddress endpoint = new EndpointAddress(cUrl);
            client = new Z3AddressScreeningClient(binding, endpoint);

            client.ClientCredentials.UserName.UserName = cUser;
            client.ClientCredentials.UserName.Password = cPass;

            req = new addressScreeningRequest();

            req.mandator = cMandant;
            req.searchProfileName = cProfile;
            req.responeDetailLevel = new int?[] { 0 };
        }

        public Dictionary<string, string> Verify(string in_strCompany, string in_strCountry, string in_strZIP, string in_strCity, string in_strStreet, string in_strRef, int in_nTimeout)
        {
            Dictionary<string, string> results = new Dictionary<string, string>();

            entity ent = new entity();
            ent.name = in_strCompany;
            ent.country = in_strCountry;
            ent.city = in_strCity;
            ent.zip = in_strZIP;
            ent.address = in_strStreet;
            ent.reference = in_strRef;

            entity[] entArray = new entity[] { ent };
            // The same req object is reused: each call replaces its entity list, while the
            // mandator and profile from SetAuthentification carry over.
            req.entities = entArray;

            addressScreeningResponse resp = client.screenAddress(req);

            // The state is compared with "OK" ignoring case; any other state returns only the
            // state and the service message.
            if (String.Compare(resp.state.ToString(), "OK", true) == 0)
            {
                results.Add("state", resp.state.ToString());

                entityEntityListValueHolder[] data = resp.queryResults;

                // Only the first query result is read, and an empty result array throws
                // IndexOutOfRangeException to the caller. A null hitType or addressHits becomes
                // "".
                results.Add("hitType", Object.Equals(data[0].screeningInfo.hitType, null) ? "" : data[0].screeningInfo.hitType.ToString());
                results.Add("addressHits", Object.Equals(data[0].screeningInfo.addressHits, null) ? "" : data[0].screeningInfo.addressHits.ToString());

                // Fields come from the first hit only, so further hits are not reported; each null
                // field becomes "".
                if (data[0].screeningInfo.addressHits > 0)
                {
                    results.Add("name", (Object.Equals(data[0].result[0].name, null) ? "" : data[0].result[0].name.ToString()));
                    results.Add("country", (Object.Equals(data[0].result[0].country, null) ? "" : data[0].result[0].country.ToString()));
                    results.Add("city", (Object.Equals(data[0].result[0].city, null) ? "" : data[0].result[0].city.ToString()));
                    results.Add("zip", (Object.Equals(data[0].result[0].zip, null) ? "" : data[0].result[0].zip.ToString()));
                    results.Add("address", (Object.Equals(data[0].result[0].address, null) ? "" : data[0].result[0].address.ToString()));
                    results.Add("remark", (Object.Equals(data[0].result[0].remark, null) ? "" : data[0].result[0].remark.ToString()));
                }
            }
            else
            {
                results.Add("state", resp.state.ToString());
                results.Add("message", resp.message);
            }

            return results;
        }

    }
}
