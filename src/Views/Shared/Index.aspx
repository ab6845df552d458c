<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<AnalyticsGadget.Models.ReportModel>" %>
<!DOCTYPE html>
<html>
<body>
  <form method="post" action="<%: Url.Action("Update") %>">
    <input type="hidden" name="GadgetId" value="<%: Request["GadgetId"] %>" />
    <select name="profileID">
    <% foreach (var profile in Model.MetaData.Profiles) { %>
      <option value="<%: profile.ID %>"<%= profile.ID == Model.Report.CurrentProfileID ? " selected" : "" %>><%: profile.Name %></option>
    <% } %>
    </select>
    <select name="timespan">
    <% foreach (var timespan in Model.MetaData.Timespans) { %>
      <option<%= timespan == Model.Report.CurrentTimespan.ToString() ? " selected" : "" %>><%: timespan %></option>
    <% } %>
    </select>
    <input type="submit" value="Show" />
  </form>
  <table>
  <% foreach (var item in Model.Report.DataItems) { %>
    <tr><% foreach (var key in item.Keys) { %><td><%: item[key] %></td><% } %><td><%: item.Value %></td></tr>
  <% } %>
    <tr><th>Total</th><th><%: Model.Report.Total %></th></tr>
  </table>
</body>
</html>
