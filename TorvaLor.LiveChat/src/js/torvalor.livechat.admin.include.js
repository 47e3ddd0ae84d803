// Admin grids (Default.ascx): agents, categories and sessions from AgentHandler, CategoryHandler
// and SessionHandler, with paging, sorting by a column and a search term; a click on a row posts
// back EditAgent, EditCategory or EditSession with its id.
(function () {
    var pageSize = 10;
    var grids = [
        {
            holder: 'agentsGrid', handler: 'AgentHandler.ashx', postBack: 'EditAgent',
            columns: [{ title: 'Name', sort: 'u.LastName' }, { title: 'Created', sort: 'a.CreatedDate' }, { title: 'Status', sort: 'a.IsLoggedIn' }],
            search: [{ title: 'First name', column: 'u.FirstName' }, { title: 'Last name', column: 'u.LastName' }]
        },
        {
            holder: 'categoriesGrid', handler: 'CategoryHandler.ashx', postBack: 'EditCategory',
            columns: [{ title: 'Name', sort: 'Name' }, { title: 'Full path' }],
            search: [{ title: 'Name', column: 'Name' }]
        },
        {
            holder: 'sessionsGrid', handler: 'SessionHandler.ashx', postBack: 'EditSession',
            columns: [{ title: 'Created', sort: 'CreatedDate' }, { title: 'Closed', sort: 'ModifiedDate' }, { title: 'Agent', sort: 'AgentId' }, { title: 'State', sort: 'IsActive' }],
            search: [{ title: 'Question', column: 'Question' }, { title: 'Notes', column: 'Notes' }, { title: 'Referrer', column: 'UrlReferrer' }]
        }
    ];

    function element(tag, text) {
        var e = document.createElement(tag);
        if (text != null) e.textContent = text;
        return e;
    }

    function grid(admin, definition) {
        var holder = document.getElementById(definition.holder);
        if (!holder) return;
        var state = { page: 1, sort: definition.columns[0].sort, order: 'asc', query: '', qtype: definition.search[0].column };

        var bar = element('div'), select = element('select'), text = element('input'), find = element('input');
        bar.className = 'search';
        definition.search.forEach(function (s) {
            var option = element('option', s.title);
            option.value = s.column;
            select.appendChild(option);
        });
        text.type = 'text';
        find.type = 'button';
        find.value = 'Search';
        find.onclick = function () { state.query = text.value; state.qtype = select.value; state.page = 1; load(); };
        text.onkeydown = function (e) { if (e.keyCode == 13) { find.onclick(); return false; } };
        bar.appendChild(select);
        bar.appendChild(text);
        bar.appendChild(find);

        var table = element('table'), head = element('tr'), body = element('tbody');
        table.className = 'grid';
        definition.columns.forEach(function (c) {
            var th = element('th', c.title);
            if (c.sort) {
                th.style.cursor = 'pointer';
                th.onclick = function () {
                    state.order = state.sort == c.sort && state.order == 'asc' ? 'desc' : 'asc';
                    state.sort = c.sort;
                    state.page = 1;
                    load();
                };
            }
            head.appendChild(th);
        });
        var thead = element('thead');
        thead.appendChild(head);
        table.appendChild(thead);
        table.appendChild(body);

        var pager = element('div'), previous = element('input'), next = element('input'), info = element('span');
        pager.className = 'pager';
        previous.type = next.type = 'button';
        previous.value = '< Previous';
        next.value = 'Next >';
        previous.onclick = function () { state.page--; load(); };
        next.onclick = function () { state.page++; load(); };
        pager.appendChild(previous);
        pager.appendChild(info);
        pager.appendChild(next);

        holder.appendChild(bar);
        holder.appendChild(table);
        holder.appendChild(pager);

        function load() {
            var request = new XMLHttpRequest();
            request.open('POST', admin.getAttribute('data-module-path') + definition.handler + '?PortalId=' + admin.getAttribute('data-portal-id'));
            request.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            request.onload = function () {
                if (request.status != 200) return;
                var result = JSON.parse(request.responseText);
                body.innerHTML = '';
                result.rows.forEach(function (row) {
                    var tr = element('tr');
                    tr.className = 'row';
                    row.cell.forEach(function (cell) { tr.appendChild(element('td', cell)); });
                    tr.onclick = function () { __doPostBack(definition.postBack, String(row.id)); };
                    body.appendChild(tr);
                });
                if (!result.rows.length) {
                    var empty = element('td', 'Nothing found.');
                    empty.colSpan = definition.columns.length;
                    body.appendChild(element('tr')).appendChild(empty);
                }
                var pages = Math.max(1, Math.ceil(result.total / pageSize));
                info.textContent = ' Page ' + state.page + ' of ' + Math.max(pages, state.page) + ' ';
                previous.disabled = state.page <= 1;
                next.disabled = state.page * pageSize >= result.total && result.rows.length < pageSize;
            };
            request.send('page=' + state.page + '&rp=' + pageSize + '&query=' + encodeURIComponent(state.query) + '&qtype=' + encodeURIComponent(state.qtype)
                + '&sortname=' + encodeURIComponent(state.sort) + '&sortorder=' + state.order);
        }

        load();
    }

    function init() {
        var admin = document.getElementById('torvalorLiveChatAdmin');
        if (admin) grids.forEach(function (definition) { grid(admin, definition); });
    }

    if (document.readyState === 'loading') document.addEventListener('DOMContentLoaded', init); else init();
})();
