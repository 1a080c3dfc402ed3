/*
 * Describes the API with id "1": the constructor packs its six arguments, in this order, into
 * request parameters, and ResponseData holds the returned app and asset versions plus nested test
 * data.
 */
using Opencoding.WebService;
using System.Collections.Generic;

public class AppData : BaseAPI<AppData.ResponseData>
{
public AppData(
int userId, string name, bool sex, List<List<int>> friends, Dictionary<string, Dictionary<string, int>> tekitou, AAAAData.ResponseData aaaaData) 
{
this.RequestParamConvert<AppData>(new object[] { userId, name, sex, friends, tekitou, aaaaData });
}
public override string apiId { get { return "1"; } }

/// <summary>
/// レスポンスデータ
/// </summary>
public class ResponseData : ResponseDataBase
{
        public int appVersion;
        public int assetVersion;
        public TestData.ResponseData test;
}
}
