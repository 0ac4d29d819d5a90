// Stands in for the AWS console's table setup: creates each table of
// IxmeNex.Repository.AWS/schema.json that the DynamoDB endpoint (dynalite) lacks.
//   node aws-schema.js <schema.json> <endpoint url>
const fs = require('fs');
const http = require('http');

const [schemaPath, endpoint] = process.argv.slice(2);
const schema = JSON.parse(fs.readFileSync(schemaPath, 'utf8'));

function call(target, body) {
  const url = new URL(endpoint);
  const data = JSON.stringify(body);
  return new Promise((resolve, reject) => {
    const req = http.request({
      host: url.hostname, port: url.port, method: 'POST', path: '/',
      headers: {
        'Content-Type': 'application/x-amz-json-1.0',
        'X-Amz-Target': 'DynamoDB_20120810.' + target,
        'X-Amz-Date': new Date().toISOString().replace(/[-:]|\.\d+/g, ''),
        // dynalite needs a well-formed signature header; it does not check it.
        'Authorization': 'AWS4-HMAC-SHA256 Credential=local/20000101/us-east-2/dynamodb/aws4_request, SignedHeaders=host, Signature=0',
        'Content-Length': Buffer.byteLength(data),
      },
    }, res => {
      let text = '';
      res.on('data', c => text += c);
      res.on('end', () => res.statusCode === 200 ? resolve(JSON.parse(text)) : reject(new Error(target + ': ' + text)));
    });
    req.on('error', reject);
    req.end(data);
  });
}

async function tables() {
  const existing = (await call('ListTables', {})).TableNames;
  for (const table of schema.tables) {
    if (!existing.includes(table.TableName)) await call('CreateTable', table);
  }
  for (const table of schema.tables) {
    while ((await call('DescribeTable', { TableName: table.TableName })).Table.TableStatus !== 'ACTIVE') {
      await new Promise(r => setTimeout(r, 100));
    }
  }
}

tables().catch(e => { console.error(e.message); process.exit(1); });
