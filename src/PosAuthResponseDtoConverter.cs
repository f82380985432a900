/*
 * Maps a PosAuthResponseDto to and from a JSON object with four camelCase keys, using the same
 * names both ways so WriteJson output reads back through ReadJson.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SoldaRa.PointOfSale.ViewModels;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;

public class PosAuthResponseDtoConverter : JsonConverter<PosAuthResponseDto>
{
    public override PosAuthResponseDto ReadJson(JsonReader reader, Type objectType, PosAuthResponseDto existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        // Loading the whole object first lets keys come in any order; a missing boolean key makes
        // its cast throw, while a missing message becomes null.
        JObject jo = JObject.Load(reader);
        return new PosAuthResponseDto()
        {
            IsSuccessfull = (bool)jo["isSuccessfull"],
            IsSessionActive = (bool)jo["isSessionActive"],
            Message = (string)jo["message"],
            CanOpenNewSession = (bool)jo["canOpenNewSession"]
        };
    }

    public override void WriteJson(JsonWriter writer, PosAuthResponseDto value, JsonSerializer serializer)
    {
        JObject jo = new JObject();
        jo.Add("isSuccessfull", value.IsSuccessfull);
        jo.Add("isSessionActive", value.IsSessionActive);
        jo.Add("message", value.Message);
        jo.Add("canOpenNewSession", value.CanOpenNewSession);

        // Nothing reaches the writer until all four keys are added.
        jo.WriteTo(writer);
    }
}
